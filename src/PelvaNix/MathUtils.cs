using UnityEngine;
using System;
using System.Globalization;

namespace PelvaNix
{
    public static class MathUtils
    {
        public const float Epsilon = 0.01f;
        /// <summary>
        /// Mide la distancia entre dos puntos ignorando el eje Y
        /// </summary>
        /// <param name="a">primer punto</param>
        /// <param name="b">segundo punto</param>
        public static float DistanceXY(Vector3 a, Vector3 b)
        {
            a.y = 0;
            b.y = 0;
            return Vector3.Distance(a, b);
        }

        /// <summary>
        /// Cambia la escala que traía una variable a otra.
        /// </summary>
        /// <param name="value">Valor a cambiar</param>
        /// <param name="inputStart">Minimo del valor original</param>
        /// <param name="inputEnd">Máximo del valor original</param>
        /// <param name="outputStart">Mínimo del nuevo valor</param>
        /// <param name="outputEnd">Máximo del nuevo valor</param>
        /// <returns>Valor según el nuevo rango.</returns>
        public static float Map(this float value, float inputStart, float inputEnd, float outputStart, float outputEnd)
        {
            float inputRange = inputEnd - inputStart;
            float outputRange = outputEnd - outputStart;
            return ((value - inputStart) * outputRange / inputRange) + outputStart;
        }

        /// <summary>
        /// Redondea a 10 el numero mas cercano
        /// </summary>
        /// <param name="value">Número a redondear</param>
        /// <returns>Número ya redondeado.</returns>
        public static int RoundToNearestTen(int value)
        {
            return (int)Math.Round(value / 10.0, MidpointRounding.AwayFromZero) * 10;
        }

        /// <summary>
        /// Busca si 2 cantidades son iguales teniendo en cuenta valores CASI iguales. Similar a Mathf.Approximately pero perzonalizando la precisión
        /// </summary>
        /// <param name="a">Cantidad a</param>
        /// <param name="b">Cantidad b</param>
        /// <returns>true</returns>
        public static bool AreSame(this float a, float b)
        {
            return Mathf.Abs(a - b) < Epsilon;
        }

        public static float ParseTextFloat(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        public static int ParseTextInt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            if (text.Contains("."))
            {
                return (int)float.Parse(text, CultureInfo.InvariantCulture);
            }

            return int.Parse(text);
        }

        public static Vector3 ParseTextVector3(this string text)
        {
            string[] data = text?.Split(' ');
            if (string.IsNullOrEmpty(text) || data.Length != 3)
            {
                return Vector3.zero;
            }
            Vector3 result = new Vector3();
            result.x = ParseTextFloat(data[0]);
            result.y = ParseTextFloat(data[1]);
            result.z = ParseTextFloat(data[2]);

            return result;
        }

        public static Vector2 ParseTextVector2(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Vector2.zero;
            }
            string[] data = text.Split(' ');
            if (data.Length != 2)
            {
                return Vector2.zero;
            }
            Vector2 result = new Vector2();
            result.x = ParseTextFloat(data[0]);
            result.y = ParseTextFloat(data[1]);

            return result;
        }

        public static Color ParseTextColor(string text)
        {
            Color result = new Color(0f, 0f, 0f, 1f);
            string[] data = text?.Split(' ');
            if (string.IsNullOrEmpty(text) || data.Length < 3)
            {
                return result;
            }
            result.r = ParseTextFloat(data[0]);
            result.g = ParseTextFloat(data[1]);
            result.b = ParseTextFloat(data[2]);
            if (data.Length > 3)
            {
                result.a = ParseTextFloat(data[3]);
            }

            return result;

        }
    }
}
