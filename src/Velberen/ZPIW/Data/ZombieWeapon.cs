/*
 * Holds the attack settings of an enemy weapon and builds them from ArmasZombieData, whose values
 * arrive as text. Strings are copied, numbers go through MathUtils parsers, and flags are true
 * only for the exact text "true". Several optional values keep their field defaults when the text
 * is empty. The constructor also maps the movement type name to ProjectileMovementType and negates
 * the offset of each additional projectile.
 */
using UnityEngine;
using Velberen;
using PelvaNix;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
	[System.Serializable]
	public class ZombieWeapon
	{
		public enum ProjectileMovementType
		{
			Normal,
			Linear,
			Zigzag,
			Boomerang,
			Wind
		};

		/// <summary>
		/// Normal is kept when the data gives no movement type or one the constructor does not
		/// recognise; no text maps to Wind there.
		/// </summary>
		public ProjectileMovementType proyectileMovementType = ProjectileMovementType.Normal;

		public string prop;

		public bool naceConProyectilEnLaMano;
        public bool mantenerRotacionDelProp;

        public string ficheroParticulasProyectil;
		public string ficheroParticulasProyectilTrayecto;
		public string ficheroParticulasProyectilDestruido;
		public string ficheroSonidoProyectil;
		public string ficheroSonidoImpactoProyectil;

        public float offsetDeAlturaDelObjetivo;
		public int energiaProyectil;
		public float velocidadMovimientoProyectil;
		public float radioDeExplosion;
        public float anguloTiro;
        public bool orientarConDireccion;

		public int municion;

		public int frameAparecerProp;
        /// <summary>
        /// Held as a float, while frameAparecerProp is an int parsed with ParseTextInt.
        /// </summary>
        public float frameLanzarProp;

        public bool abortaLanzamientoAlRecibirDisparo;

        public string PickProjectile;
        public string HoldProjectile;
        public string LaunchProjectile;

        public string[] m_zonasDeImpactoNecesariasParaDisparar;

        /// <summary>
        /// These three defaults survive construction whenever the matching data text is null or
        /// empty.
        /// </summary>
        public float radioProyectil = 0.15f;
        public string ejeRotacionProyectil = "x";
        public float velocidadDeRotacion = 150f;

        /// <summary>
        /// The constructor does not set m_hand.
        /// </summary>
        public Transform m_hand;
        public bool m_lanzaProyectilesAdicionales;
        /// <summary>
        /// Filled, together with the flag above it, only when the data lists at least one
        /// additional projectile.
        /// </summary>
        public ProyectilAdicional[] m_proyectilesAdicionales;
        public ZonaDeDanyoPermanenteDelProyectil m_danyoPermanente;

        /// <summary>
        /// The constructor also writes 1.5 explicitly when the text is empty, so both paths give
        /// the same value.
        /// </summary>
        public float tiempoApuntando = 1.5f;

        public ZombieWeapon(ArmasZombieData data)
        {
            prop = data.prop;
            // Case-sensitive: "True" or "1" leave the flag false.
            naceConProyectilEnLaMano = data.naceConProyectilEnLaMano == "true";
            ficheroParticulasProyectil = data.ficheroParticulasProyectil;
            ficheroParticulasProyectilTrayecto = data.ficheroParticulasProyectilTrayecto;
            ficheroParticulasProyectilDestruido = data.ficheroParticulasProyectilDestruido;
            ficheroSonidoProyectil = data.ficheroSonidoProyectil;
            ficheroSonidoImpactoProyectil = data.ficheroSonidoImpactoProyectil;
            // These numeric values are parsed unconditionally, unlike the optional ones guarded by
            // IsNullOrEmpty.
            velocidadMovimientoProyectil = MathUtils.ParseTextFloat(data.velocidadMovimientoProyectil);
            if(!string.IsNullOrEmpty(data.radioProyectil))
            {
                radioProyectil = MathUtils.ParseTextFloat(data.radioProyectil);
            }
            
            radioDeExplosion = MathUtils.ParseTextFloat(data.radioDeExplosion);
            anguloTiro = MathUtils.ParseTextFloat(data.anguloTiro);
            energiaProyectil = MathUtils.ParseTextInt(data.energiaProyectil);
            orientarConDireccion = data.orientarConDireccion == "true";

            if(!string.IsNullOrEmpty(data.ejeRotacionProyectil))
            {
                ejeRotacionProyectil = data.ejeRotacionProyectil;
            }
            if(!string.IsNullOrEmpty(data.velocidadDeRotacion))
            {
                velocidadDeRotacion = MathUtils.ParseTextFloat(data.velocidadDeRotacion);
            }

            municion = MathUtils.ParseTextInt(data.municion);
            frameAparecerProp = MathUtils.ParseTextInt(data.frameAparecerProp);
            frameLanzarProp = MathUtils.ParseTextFloat(data.frameLanzarProp);

            if(!string.IsNullOrEmpty(data.tiempoApuntando))
            {
                tiempoApuntando = MathUtils.ParseTextFloat(data.tiempoApuntando);
            }
            else
            {
                tiempoApuntando = 1.5f;
            }
            
            abortaLanzamientoAlRecibirDisparo = data.abortaLanzamientoAlRecibirDisparo == "true";

            // An absent animation entry becomes string.Empty rather than null.
            PickProjectile = data.PickProjectile != null ? data.PickProjectile.fichero : string.Empty;
            HoldProjectile = data.HoldProjectile != null ? data.HoldProjectile.fichero : string.Empty;
            LaunchProjectile = data.LaunchProjectile != null ? data.LaunchProjectile.fichero : string.Empty;

            // Without source zones the array stays null; otherwise it keeps only each zone's
            // nombre, in order.
            if(data.m_zonasDeImpactoNecesariasParaDisparar != null)
            {
                m_zonasDeImpactoNecesariasParaDisparar = new string[data.m_zonasDeImpactoNecesariasParaDisparar.Length];
                for(int i = 0; i < m_zonasDeImpactoNecesariasParaDisparar.Length; i++)
                {
                    m_zonasDeImpactoNecesariasParaDisparar[i] = data.m_zonasDeImpactoNecesariasParaDisparar[i].nombre;
                }
            }
            if(!string.IsNullOrEmpty(data.tipoDeMovimiento))
            {
                // Matching is exact and case-sensitive: "parabolico" gives Normal, "lineal"
                // Linear, "zigzag" Zigzag, "boomerang" Boomerang, and anything else Normal; each
                // type other than Normal logs a warning.
                switch(data.tipoDeMovimiento)
                {
                    case "parabolico":
                    {
                        proyectileMovementType = ProjectileMovementType.Normal;
                        break;
                    }
                    case "lineal":
                    {
                        Debug.LogWarning("¡Este enemigo usa disparo Lineal!");
                        proyectileMovementType = ProjectileMovementType.Linear;
                        break;
                    }
                    case "zigzag":
                    {
                        Debug.LogWarning("¡Este enemigo usa disparo Zigzag!");
                        proyectileMovementType = ProjectileMovementType.Zigzag;
                        break;
                    }
                    case "boomerang":
                    {
                        Debug.LogWarning("¡Este enemigo usa disparo Boomerang!");
                        proyectileMovementType = ProjectileMovementType.Boomerang;
                        break;
                    }
                    default:
                    {
                        proyectileMovementType = ProjectileMovementType.Normal;
                        break;
                    }
                }
            }

            // The array is shared with data, not copied, so the offsets written below also change
            // the source entries.
            if(data.m_proyectilesAdicionales != null && data.m_proyectilesAdicionales.Length > 0)
            {
                Debug.LogWarning("¡Tiene proyectiles adicionales!");
                m_lanzaProyectilesAdicionales = true;
                m_proyectilesAdicionales = data.m_proyectilesAdicionales;
                foreach(ProyectilAdicional adicional in m_proyectilesAdicionales)
                {
                    // Each offset is the negated parsed range: a parsed (1, 2) is stored as (-1,
                    // -2).
                    Vector2 v = MathUtils.ParseTextVector2(adicional.m_rangoOffset);
                    adicional.m_offset = new Vector2(-v.x, -v.y);
                }
            }
            // Assigned only when present, so the field stays null otherwise.
            if(data.m_zonaDeDanyoPermanenteDelProyectil != null)
            {
                m_danyoPermanente = data.m_zonaDeDanyoPermanenteDelProyectil;
            }
        }
	}
}
