// The ordinary levels' scripted events, as the level designer keeps them: one action asset per
// step, grouped in events named after what fires them (the level's first event, a spawner's event,
// a group's name, the level's end). Together they use every event action the ordinary levels can
// (ActivarJefe belongs to the boss levels). Also the strings the dialogue boxes show.
using PelvaNix.Multilanguage;
using PelvaNix.XMLSerialization.Events;
using UnityEngine;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;

namespace Example
{
    public static partial class GameAssets
    {
        /// <summary>The texts the level events' dialogue boxes show.</summary>
        public static MultilanguageStringsContainer EventStrings => Shared("EventsTexts", () =>
        {
            // The two languages are declared before any text is added, and each AddStrings call
            // below gives its English text first and its Spanish text second, in the same order as
            // this list.
            MultilanguageStringsContainer strings = Asset<MultilanguageStringsContainer>("EventsTexts", c =>
            {
                // The container starts in whatever language CurrentLanguage holds when it is
                // built.
                c.m_currentLanguage = CurrentLanguage;
                c.m_languages = new System.Collections.Generic.List<Language> { new Language("en"), new Language("es") };
            });
            // These ids are the ones the dialogue actions name in m_textoID: NIVEL_INICIO is the
            // intro's line and NIVEL_GOLPEADOR is the melee enemy's shout.
            AddStrings(strings, "NIVEL_INICIO", "Here they come. Stay sharp!", "Ya vienen. ¡Atento!");
            AddStrings(strings, "NIVEL_GOLPEADOR", "GRAAAH!", "¡GRAAAH!");
            return strings;
        });
    }

    internal static partial class LevelMake
    {
        /// <summary>An event built from its raw flags, holding the given actions in order.</summary>
        internal static EventData Event(string name, bool cinematic, params EventAction[] actions)
        {
            // EventDataRaw keeps its flags as text, so the cinematic bool becomes "true" or
            // "false". The raw record gets an empty action list because the built actions are put
            // on next.
            EventData data = new EventData(new EventDataRaw { m_nombre = name, m_esCinematico = cinematic ? "true" : "false", m_eventActions = new EventActionRaw[0] }, "");
            // Overwrites whatever actions the constructor built from the empty raw list. The event
            // then holds exactly the given array in the given order. With no actions the event is
            // empty, as the two level-end events are.
            data.m_eventActions = actions;
            return data;
        }

        /// <summary>
        /// Routes every event action's creation through GameAssets.Asset, passing the caller's
        /// field setup through unchanged.
        /// </summary>
        internal static T Action<T>(string name, System.Action<T> fields) where T : EventAction
        {
            return GameAssets.Asset(name, fields);
        }

        /// <summary>
        /// With jugador the actor name is null, as in the intro. With enemigo it names the enemy,
        /// as in the melee shout. Only that shout sets exclamation to true.
        /// </summary>
        internal static CuadroDialogo Dialogue(string name, EventData.PosicionTipoElemento at, string actor, string textId, bool exclamation)
        {
            return Action<CuadroDialogo>(name, a =>
            {
                a.m_posicionTipoElemento = at;
                a.m_posicionNombreElemento = actor;
                a.m_textoID = textId;
                a.m_exclamacion = exclamation;
                // Every dialogue shares this look: black text on white, at most 300 wide, drawn 60
                // across and 220 up from its element, shown after 0.2 and lasting 2.
                a.m_textoEscala = 1f;
                a.m_textoColor = Color.black;
                a.m_fondoColor = Color.white;
                a.m_textoAnchoMaximo = 300f;
                a.m_posicionDesdeElemento = new Vector3(60f, 220f, 0f);
                a.m_tiempoParaMostrarse = 0.2f;
                a.m_duracion = 2f;
            });
        }

        /// <summary>
        /// The ordinary levels' events: the intro (first event: bars, a camera move, the player's
        /// greeting, a line and a bell, back to play), the melee enemy's and the thrower's
        /// arrival (spawner events), the second wave's quake (group event), the third wave's
        /// clearing of the crates, and the two level-end events.
        /// </summary>
        internal static EventData[] OrdinaryEvents(string level)
        {
            // The intro is cinematic and its steps run in this order: bars in over 0.3, the camera
            // clip and the greeting, the line and the bell, a wait, the Normal view back, bars out
            // over 0.3, then playable mode.
            EventData intro = Event("Inicio", true,
                Action<CambiarVisibilidadFranjas>("InicioFranjas", a => { a.m_mostrar = true; a.m_tiempoDeTransicion = 0.3f; }),
                Action<AnimacionCamara>("InicioCamara", a =>
                {
                    // The level name goes into both names. For example, "Level4" gives
                    // "CamaraIntroLevel4" and "Camaras/CamaraIntroLevel4.fbx", so each level has
                    // its own intro camera.
                    a.m_animacion = AnimationClip.StandInCreate("CamaraIntro" + level, 1.5f);
                    a.m_nombreFicheroDeAnimacion = "Camaras/CamaraIntro" + level + ".fbx";
                    // This flag is set only on the intro's camera and greeting and on the quake.
                    // In each case a Reproducir whose m_tipoDuracion is acciones follows later in
                    // the same event.
                    a.m_utilizarEnReproducirDuracionAcciones = true;
                }),
                Action<EjecutarAnimacionJugador>("InicioSaludo", a =>
                {
                    a.m_animacion = AnimationClip.StandInCreate("Saludo", 1f);
                    a.m_nombreAnimacion = "Jugador/Saludo.fbx";
                    a.m_utilizarEnReproducirDuracionAcciones = true;
                }),
                Dialogue("InicioDialogo", EventData.PosicionTipoElemento.jugador, null, "NIVEL_INICIO", false),
                Action<Sonido>("InicioCampana", a => { a.m_sonido = GameAssets.Sound("Campana", 1f); a.m_noModifarTipoSonido = true; }),
                Action<Reproducir>("InicioEspera", a => a.m_tipoDuracion = EventData.TipoDuracion.acciones),
                Action<CambiarCamaraJuego>("InicioVista", a => { a.m_nombre = "Normal"; a.m_setLevelFov = true; a.m_duracion = 0.3f; a.m_fov = new Velberen.Plugins.Utils.FloatReference(); }),
                Action<CambiarVisibilidadFranjas>("InicioSinFranjas", a => { a.m_mostrar = false; a.m_tiempoDeTransicion = 0.3f; }),
                Action<CambiarAModoJugable>("InicioJugable", a => a.m_franjasTiempoDeTransicion = 0.3f));

            // The event is named after the Golpeador1 spawner in Ordinary's first wave, since
            // Spawner sets each spawner's m_eventoAlActivar to the spawner's own name.
            EventData melee = Event("Golpeador1", false,
                Action<MarcaInformativa>("GolpeadorMarca", a =>
                {
                    a.m_posicionTipoElemento = EventData.PosicionTipoElemento.enemigo;
                    // Each step of this event finds its enemy by "ZombieGolpeador", the name
                    // MeleeEnemy builds its data under.
                    a.m_posicionNombreElemento = "ZombieGolpeador";
                    a.m_posicionDesdeElemento = new Vector3(0f, 120f, 0f);
                    a.m_rotacion = 60f;
                    a.m_tiempoParaOcultarse = 1.5f;
                }),
                Dialogue("GolpeadorGrito", EventData.PosicionTipoElemento.enemigo, "ZombieGolpeador", "NIVEL_GOLPEADOR", true),
                Action<OrientarEnemigo>("GolpeadorMira", a => { a.m_nombre = "ZombieGolpeador"; a.m_posicionTipoElemento = EventData.PosicionTipoElemento.jugador; a.m_velocidadRotacion = 180f; }),
                Action<EjecutarAnimacionEnemigo>("GolpeadorRugido", a =>
                {
                    a.m_nombreActor = "ZombieGolpeador";
                    a.m_nombreAnimacion = "Rugido";
                    a.m_animacion = AnimationClip.StandInCreate("Rugido", 1f);
                    // The taza prop is the inactive child named "taza" that MeleeEnemy adds and
                    // lists in m_props. It is shown from frame 3 to frame 12 of the roar.
                    a.m_propAMostrar = EventData.PropAMostrar.taza;
                    a.m_frameMostrarProp = 3;
                    a.m_frameOcultarProp = 12;
                }),
                Action<Particulas>("GolpeadorPolvo", a =>
                {
                    // Effect gives a blank pooled particle prefab named PolvoGolpeador.
                    a.m_fichero = Effect("PolvoGolpeador");
                    a.m_posicionTipoElemento = EventData.PosicionTipoElemento.enemigo;
                    a.m_posicionNombreElemento = "ZombieGolpeador";
                }),
                Action<Sonido>("GolpeadorSonido", a =>
                {
                    a.m_sonido = GameAssets.Sound("Rugido", 1f);
                    a.m_posicionTipoElemento = EventData.PosicionTipoElemento.enemigo;
                    a.m_posicionNombreElemento = "ZombieGolpeador";
                }));

            // Lanzador1 spawns at x 4 and z 14 (Spawner writes "4 0 14"). This single step then
            // walks it to x -2.5 at the same depth, 6.5 units to the left, at speed 5.
            EventData thrower = Event("Lanzador1", false,
                Action<MoverEnemigo>("LanzadorSeMueve", a =>
                {
                    a.m_nombre = "ZombieLanzador";
                    a.m_posicionTipoElemento = EventData.PosicionTipoElemento.posicion;
                    a.m_posicionDesdeElemento = new Vector3(-2.5f, 0f, 14f);
                    a.m_velocidadMovimiento = 5f;
                    a.m_velocidadRotacion = 180f;
                    a.m_enemyState = GameAssets.Asset<MovementToTargetEnemyState>("Moverse");
                }));

            // The event is named after Ordinary's second group and is cinematic. Time drops to
            // half speed over 0.2, two shakes of 0.3 and 0.15 strength play, the music changes,
            // the wait runs, then time scale returns to 1.
            EventData quake = Event("Oleada2", true,
                Action<VelocidadReproduccion>("TerremotoLento", a => { a.m_escalaDeTiempo = 0.5f; a.m_tiempoTransicion = 0.2f; }),
                Action<Terremoto>("Terremoto", a =>
                {
                    a.m_primeraSacudidaFuerza = 0.3f;
                    a.m_primeraSacudidaDuracion = 0.5f;
                    a.m_segundaSacudidaFuerza = 0.15f;
                    a.m_segundaSacudidaDuracion = 0.3f;
                    a.m_utilizarEnReproducirDuracionAcciones = true;
                }),
                Action<CambiarMusica>("TerremotoMusica", a => a.m_audio = GameAssets.Sound("MusicaTension" + level, 60f, true, true)),
                Action<Reproducir>("TerremotoEspera", a => a.m_tipoDuracion = EventData.TipoDuracion.acciones),
                Action<VelocidadReproduccion>("TerremotoNormal", a => { a.m_escalaDeTiempo = 1f; a.m_tiempoTransicion = 0.2f; }));
            // Event has no parameter for this flag, so it is set on the built event. The quake is
            // the only event here that sets it.
            quake.m_destruirProyectiles = true;

            // The event is named after the Golpeador2 spawner in the third wave. The crate names
            // match those Stage places: CajaVida is made breakable, and CajaContinuar is switched
            // on and then destroyed. The player is held still until the half-second wait ends.
            EventData crates = Event("Golpeador2", false,
                Action<CambiarEstadoJugador>("CajasQuieto", a => a.m_accion = EventData.Accion.desactivar),
                Action<MatarEnemigo>("CajasMataZombi", a => a.m_nombre = "ZombieComun"),
                Action<ObjetoDestructible>("CajasVida", a => { a.m_nombre = "CajaVida"; a.m_indestructible = false; }),
                Action<CambiarEstadoEnemigo>("CajasContinuar", a => { a.m_nombre = "CajaContinuar"; a.m_accion = EventData.Accion.activar; }),
                Action<DestruirObjeto>("CajasRompe", a => a.m_nombre = "CajaContinuar"),
                Action<Reproducir>("CajasEspera", a => { a.m_tipoDuracion = EventData.TipoDuracion.tiempo; a.m_tiempo = 0.5f; }),
                Action<CambiarEstadoJugador>("CajasSigue", a => a.m_accion = EventData.Accion.activar));

            // Both end events have no actions. Their names match the pair Stage puts in every
            // level's container, which Ordinary replaces with this array.
            EventData lastDeath = Event("FinalNivelMuerteUltimoEnemigo", true);
            EventData results = Event("FinalNivelAntesDeRecuento", false);
            // The intro must stay first, because Ordinary sets PlayFirstEventAtStart and the
            // level's first event is the one that plays at start.
            return new[] { intro, melee, thrower, quake, crates, lastDeath, results };
        }
    }
}
