/*
 * Stores an identifier split across four XML elements and joins the parts into one string.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_Uuid
    {
        #region FIELDS

        [XmlElement("_data1")]
        public string m_data1;
        [XmlElement("_data2")]
        public string m_data2;
        [XmlElement("_data3")]
        public string m_data3;
        [XmlArray("_data4")]
        [XmlArrayItem("value")]
        public string[] m_data4;

        #endregion

        #region METHODS

        /// <summary>
        /// Concatenates data1, data2 and data3, then each data4 entry in order, with no separators.
        /// For example, parts a, b, c and entries d, e give abcde. m_data4 must not be null, since
        /// its Length is read.
        /// </summary>
        public string GetUuid()
        {
            string result = m_data1 + m_data2 + m_data3;
            for (int i = 0; i < m_data4.Length; ++i)
            {
                result += m_data4[i];
            }
            return result;
        }

        #endregion
    }
}
