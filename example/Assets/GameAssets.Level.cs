// The level's assets: the variables and events its objects share, each player's set, the player
// characters, the enemies (the common one, the melee one, the throwers, the tutorial one, the ogre,
// the explosive one), the destructibles' items and the data of the first level, of the other
// ordinary levels and of the control-test level.
// Each set is made on first use and made again once destroyed.
using System.Collections.Generic;
using PelvaNix;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Data.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using PelvaNix.XMLSerialization.Events;
using UnityEngine;

namespace Example
{
    public static partial class GameAssets
    {
        private static LevelAssets s_level;
        private static PlayerAssets[] s_players;
        private static LevelSetup s_level1;
        private static LevelSetup s_testControls;
        private static readonly Dictionary<int, LevelSetup> s_ordinaryLevels = new Dictionary<int, LevelSetup>();
        private static PlayableCharactersContainer s_player2Characters;

        /// <summary>The variables and events the level's objects share.</summary>
        public static LevelAssets Level
        {
            get { return s_level != null && s_level.IsPaused != null ? s_level : (s_level = new LevelAssets()); }
        }

        /// <summary>Player 1's and player 2's variables, events, states and animator.</summary>
        public static PlayerAssets[] Players
        {
            get { return s_players != null && s_players[0].CanMove != null ? s_players : (s_players = new[] { new PlayerAssets(0), new PlayerAssets(1) }); }
        }

        /// <summary>Momotaro for player 1 (what the story option puts in GlobalGameStats.m_player1Character).</summary>
        public static GameObject Player1Character => Shared("Player1Character", () => LevelMake.PlayerCharacter("MomotaroPlayer1", Players[0]));

        /// <summary>Momotaro for player 2, the one player 2 drops in with.</summary>
        public static GameObject Player2Character => Shared("Player2Character", () => LevelMake.PlayerCharacter("MomotaroPlayer2", Players[1]));

        /// <summary>The four characters, in the order of GameAssets.CharacterSuits.</summary>
        public static readonly string[] CharacterNames = { "Momotaro", "Dorothy", "Blancanieves", "Alicia" };

        /// <summary>The characters player 2 can pick when dropping in: the four, each with its suit state.</summary>
        public static PlayableCharactersContainer Player2Characters
        {
            get
            {
                if (s_player2Characters == null || s_player2Characters.m_playableCharacters[0].m_characters[0] == null)
                {
                    s_player2Characters = LevelMake.Asset<PlayableCharactersContainer>("Player2Characters");
                    s_player2Characters.m_playableCharacters = new List<PlayableCharacterList>();
                    for (int i = 0; i < CharacterNames.Length; i++)
                    {
                        PlayableCharacterList list = LevelMake.Asset<PlayableCharacterList>(CharacterNames[i] + "Player2List");
                        list.m_characters = new[] { CharacterPrefab(CharacterNames[i], "Historia", 1), CharacterPrefab(CharacterNames[i], "Historia", 1) };
                        list.m_characterSuitsState = PersistentData.m_charactersSuitsStates[i];
                        s_player2Characters.m_playableCharacters.Add(list);
                    }
                }
                return s_player2Characters;
            }
        }

        /// <summary>The common enemy: walks to the player and grabs; one vital body volume of 3 energy.</summary>
        public static GameObject CommonEnemy => Shared("CommonEnemy", LevelMake.CommonEnemy);

        /// <summary>The melee enemy: runs up to the player and strikes (CuerpoACuerpo).</summary>
        public static GameObject MeleeEnemy => Shared("MeleeEnemy", LevelMake.MeleeEnemy);

        /// <summary>The enemy that stands and throws stones at the player.</summary>
        public static GameObject ThrowerEnemy => Shared("ThrowerEnemy", LevelMake.ThrowerEnemy);

        /// <summary>Level1's first enemy: a common enemy that holds spawning and the clock in story mode while it lives.</summary>
        public static GameObject TutorialZombie => Shared("TutorialZombie", LevelMake.TutorialZombie);

        /// <summary>The ogre: a common enemy that guards where it is hit while its guard energy lasts.</summary>
        public static GameObject Ogre => Shared("Ogre", LevelMake.Ogre);

        /// <summary>A common enemy that explodes on death, hurting the enemies and crates around it.</summary>
        public static GameObject ExplodingEnemy => Shared("ExplodingEnemy", LevelMake.ExplodingEnemy);

        /// <summary>A thrower whose stone circles through the player and back, as a boomerang.</summary>
        public static GameObject BoomerangThrower => Shared("BoomerangThrower", () => LevelMake.ThrowerEnemy<BoomerangEnemyProjectile>("ZombieBumeran", "boomerang", "1"));

        /// <summary>A thrower whose stone the wind carries sideways on its way to the player.</summary>
        public static GameObject WindThrower => Shared("WindThrower", () => LevelMake.ThrowerEnemy<WindEffectEnemyProjectile>("ZombieViento", null, "1"));

        /// <summary>A thrower whose stone runs along the ground to the player.</summary>
        public static GameObject ZigzagThrower => Shared("ZigzagThrower", () => LevelMake.ThrowerEnemy<ZigzagEnemyProjectile>("ZombieZigzag", "zigzag", "4"));

        /// <summary>The ammo pick-up the destructible drops (always).</summary>
        public static GameObject AmmoItem => Shared("AmmoItem", LevelMake.AmmoItem);

        /// <summary>The life pick-up: one more life for the player who takes it.</summary>
        public static GameObject LifeItem => Shared("LifeItem", LevelMake.LifeItem);

        /// <summary>The continue pick-up: one more credit.</summary>
        public static GameObject ContinueItem => Shared("ContinueItem", LevelMake.ContinueItem);

        /// <summary>The first level: two waves (one enemy, then two), three crates (ammo, life, continue), the end events.</summary>
        public static LevelSetup Level1
        {
            get { return s_level1 != null && s_level1.Data != null ? s_level1 : (s_level1 = LevelMake.Level1()); }
        }

        /// <summary>The ids of the ordinary levels after the first (each world's third level is its boss level).</summary>
        public static readonly int[] OrdinaryLevelIds = { 2, 4, 5, 7, 8, 10, 11 };

        /// <summary>An ordinary level "Level&lt;id&gt;": the first level's stage with attacking enemies and scripted events.</summary>
        public static LevelSetup OrdinaryLevel(int id)
        {
            if (!s_ordinaryLevels.TryGetValue(id, out LevelSetup setup) || setup.Data == null)
            {
                setup = LevelMake.Ordinary(id);
                s_ordinaryLevels[id] = setup;
            }
            return setup;
        }

        /// <summary>The control-test level: the same stage with infinite ammo and one looping enemy.</summary>
        public static LevelSetup TestControls
        {
            get { return s_testControls != null && s_testControls.Data != null ? s_testControls : (s_testControls = LevelMake.TestControls()); }
        }
    }

    /// <summary>What one level scene is built from.</summary>
    public sealed class LevelSetup
    {
        public LevelData Data;
        public EnemyGenerator Enemies;
        public LevelEventsContainer Events;
        public CameraOrientationEventHolder CameraEvents;
        public LevelStadistics Statistics;
        public SceneParticleSystemContainer Particles;
        /// <summary>Infinite ammo while the level is up (the control test).</summary>
        public bool InfiniteAmmo;
        /// <summary>The level's first event plays when the level starts.</summary>
        public bool PlayFirstEventAtStart;
        /// <summary>The destructible crates (each drops the ammo item unless DestructibleItems names another): name and position.</summary>
        public List<KeyValuePair<string, Vector3>> Destructibles = new List<KeyValuePair<string, Vector3>>();
        /// <summary>The item a crate drops instead of the ammo item, by the crate's name.</summary>
        public Dictionary<string, GameObject> DestructibleItems = new Dictionary<string, GameObject>();
        /// <summary>The ordinary levels' scenery (LevelScene.Scenery): the barrel, the crates it shields, the balloon.</summary>
        public bool Scenery;
        /// <summary>The crates with a DestructibleActivator as ActivatorsAssigner leaves it: by the crate's name, the spawner it deactivates.</summary>
        public Dictionary<string, string> Deactivators = new Dictionary<string, string>();
    }

    /// <summary>The level's shared variables and events.</summary>
    public sealed class LevelAssets
    {
        public BoolVariable IsPaused, PauseAllowed, Player2AllowedToPause, InCinematicMode, LevelEnded, CanCountTime,
            CanSpawnEnemies, TimeUp, MultiplayerAllowed, GyroAiming;
        public FloatVariable CurrentTimer, PlayerDepth, MaxDistanceBetweenPlayers, DistanceBetweenPlayers, CleanUpScore,
            CleanUpPercentage, DestructionScore;
        public IntVariable MaxDestructibleElements, Credits;
        public Vector3Variable NextItemTarget;
        public SpriteVariable Player2Portrait;
        public GameEvent PlayersDead, Player1Death, Player2Death, NewEnemyGroup, CleanUpUpdated, TimerUpdated, TimeUpEvent,
            EnemyDeath, EnemyDestroyed, AllowMultiplayer, DisallowMultiplayer, EnableMultiplayer, DisableMultiplayer,
            MultiplayerSelectionEnabled, MultiplayerSelectionUpdated;
        public AudioData ShotStart, ShotLoop, ShotEnd, FlameLoop, Damage, Evasion, Caught, Melee, GrenadeShot, GrenadeBlast,
            AmmoError, Count, Combo, Player2Appears;
        public EnemyState GrabState;

        public LevelAssets()
        {
            ShotStart = GameAssets.Sound("DisparoInicio", 0.2f);
            ShotLoop = GameAssets.Sound("DisparoCiclo", 0.5f, false, true);
            ShotEnd = GameAssets.Sound("DisparoFin", 0.3f);
            FlameLoop = GameAssets.Sound("LanzallamasCiclo", 0.5f, false, true);
            Damage = GameAssets.Sound("Danyo", 0.5f);
            Evasion = GameAssets.Sound("Esquiva", 0.4f);
            Caught = GameAssets.Sound("Atrapado", 0.6f);
            Melee = GameAssets.Sound("Liberarse", 0.4f);
            GrenadeShot = GameAssets.Sound("GranadaLanzamiento", 0.4f);
            GrenadeBlast = GameAssets.Sound("GranadaExplosion", 1f);
            AmmoError = GameAssets.Sound("SinMunicion", 0.2f);
            Count = GameAssets.Sound("Recuento", 0.2f, false, true);
            Combo = GameAssets.Sound("Combo", 0.5f);
            Player2Appears = GameAssets.Sound("Jugador2Aparece", 1f);
            LevelMake.Fill(this);
            PauseAllowed.Value = true;
            MaxDistanceBetweenPlayers.Value = 6f;
            PlayerDepth.Value = 2f;
            Credits.Value = 2;
            GrabState = LevelMake.Asset<AgarrarEnemyState>("Agarrar");
        }
    }

    /// <summary>One player's variables, events, states and animator controller.</summary>
    public sealed class PlayerAssets
    {
        public readonly int Number;
        public BoolVariable CanMove, IsMoving, IsShooting, ShootPermission, IsShootingGrenade, IsChangingWeapon, CanChangeWeapon,
            IsDead, IsRecovering, IsCaught, CanReact, CanEvade, CanDoSpecialEvade, SimplifiedControlActive;
        public IntVariable Lives, Score, Multiplier, MaxMultiplier, DestroyedElements, DestructionPercentage;
        public FloatVariable DirectionFactor;
        public SpriteVariable CrosshairSprite;
        public GameEvent StartedShooting, StoppedShooting, Shot, ForceWeaponChange, WeaponChanged, Damaged, HealthAdded,
            ShotGrenade, GrenadeUiUpdated, AmmoUiUpdated, ScoreUiUpdated, MultiplierUiUpdated, MultiplierFinished,
            Reacting, ActionEnded, ReactionEnded, ThrowingGrenade, MeleeAttacking;
        public Ammo MachinegunAmmo, HeavyMachinegunAmmo, FlamethrowerAmmo, GrenadeAmmo;
        public CurrentShootImpactHit ShootImpactHit;
        public CurrentWeapon CurrentWeapon;
        public CurrentPlayerAnimator CurrentAnimator;
        public CurrentPlayerState CurrentState;
        public PlayerState MovementState, SpecialState, ReactionState;
        public PlayableCharacterStats Stats;
        public RuntimeAnimatorController Controller;

        public PlayerAssets(int number)
        {
            Number = number;
            LevelMake.Fill(this, "P" + (number + 1));
            Lives.Value = 2;
            Multiplier.Value = 1;
            MachinegunAmmo = LevelMake.Ammo("MachinegunAmmo", 0, true);
            HeavyMachinegunAmmo = LevelMake.Ammo("HeavyMachinegunAmmo", 100, false);
            FlamethrowerAmmo = LevelMake.Ammo("FlamethrowerAmmo", 100, false);
            GrenadeAmmo = LevelMake.Ammo("GrenadeAmmo", 3, false);
            ShootImpactHit.LayerMask = LayerMask.GetMask("Enemies", "DestructibleEnvironment");
            CurrentWeapon.m_playerNumber = LevelMake.Int(number);
            MovementState = LevelMake.State("Movement", this, true);
            SpecialState = LevelMake.State("Special", this, false);
            ReactionState = LevelMake.State("Reaction", this, false);
            Stats = LevelMake.CharacterStats("Momotaro");
            Controller = LevelMake.Controller(this);
        }
    }

    /// <summary>Makes the level's assets and prefabs.</summary>
    internal static partial class LevelMake
    {
        internal static T Asset<T>(string name) where T : ScriptableObject
        {
            return GameAssets.Asset<T>(name);
        }

        /// <summary>Gives each variable, event and "Current..." holder field of a set its own asset, named after the field.</summary>
        internal static void Fill(object set, string prefix = "")
        {
            foreach (System.Reflection.FieldInfo f in set.GetType().GetFields())
            {
                if (f.FieldType.Namespace == "Velberen.Plugins.Utils" || f.FieldType == typeof(GameEvent) || f.FieldType.Name.StartsWith("Current"))
                {
                    ScriptableObject asset = ScriptableObject.CreateInstance(f.FieldType);
                    asset.name = prefix + f.Name;
                    f.SetValue(set, asset);
                }
            }
        }

        internal static FloatReference Float(float value)
        {
            return new FloatReference { ConstantValue = value };
        }

        internal static IntReference Int(int value)
        {
            return new IntReference { ConstantValue = value };
        }

        internal static BoolReference Bool(BoolVariable variable)
        {
            return new BoolReference { UseConstant = false, Variable = variable };
        }

        internal static FloatReference Float(FloatVariable variable)
        {
            return new FloatReference { UseConstant = false, Variable = variable };
        }

        internal static IntReference Int(IntVariable variable)
        {
            return new IntReference { UseConstant = false, Variable = variable };
        }

        /// <summary>A character's stats: its name and icon, speed and sounds.</summary>
        internal static PlayableCharacterStats CharacterStats(string character)
        {
            LevelAssets l = GameAssets.Level;
            PlayableCharacterStats stats = Asset<PlayableCharacterStats>(character + "Stats");
            stats.m_playerIcon = new Sprite();
            stats.m_name = character;
            stats.m_movementSpeed = Float(5f);
            stats.m_staticChestAngleOffset = new Vector3Reference();
            stats.m_movementLeftChestAngleOffset = new Vector3Reference();
            stats.m_movementRightChestAngleOffset = new Vector3Reference();
            stats.m_damageAudioClip = l.Damage;
            stats.m_evasionAudioClip = l.Evasion;
            stats.m_caughtAudioClip = l.Caught;
            stats.m_meleeAttackAudioClip = l.Melee;
            return stats;
        }

        /// <summary>An ammo asset, its private fields set from JSON as the asset file would set them.</summary>
        internal static Ammo Ammo(string name, int amount, bool infinite)
        {
            Ammo ammo = Asset<Ammo>(name);
            JsonUtility.FromJsonOverwrite("{\"m_currentAmmo\":" + amount + ",\"m_defaultAmmo\":{\"ConstantValue\":" + amount
                + ",\"UseConstant\":true},\"m_maxAmmo\":{\"ConstantValue\":999,\"UseConstant\":true},\"m_infinite\":{\"ConstantValue\":"
                + (infinite ? "true" : "false") + ",\"UseConstant\":true}}", ammo);
            return ammo;
        }

        /// <summary>A player state: the movement state gives every permission back, the others take them away.</summary>
        internal static PlayerState State(string name, PlayerAssets p, bool free)
        {
            PlayerState state = Asset<PlayerState>(name);
            state.m_statePermissions = new List<PlayerState.permissions>
            {
                new PlayerState.permissions { m_variable = p.CanMove, m_state = free },
                new PlayerState.permissions { m_variable = p.ShootPermission, m_state = free },
                new PlayerState.permissions { m_variable = p.CanReact, m_state = free },
                new PlayerState.permissions { m_variable = p.CanChangeWeapon, m_state = free },
                new PlayerState.permissions { m_variable = p.CanEvade, m_state = false },
            };
            if (free)
            {
                state.m_statePermissions.Add(new PlayerState.permissions { m_variable = p.IsShootingGrenade, m_state = false });
            }
            return state;
        }

        /// <summary>
        /// The player's animator states. The animator stand-in has no transitions, so each action
        /// state goes back to "Idle" at its clip's end through the example's StateTransition, and
        /// raises on entry and exit the events its clip's animation events and the state graph would give.
        /// </summary>
        internal static RuntimeAnimatorController Controller(PlayerAssets p)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            c.name = "PlayerController";
            c.StandInAddState("Idle", AnimationClip.StandInCreate("Idle", 1f));
            c.StandInAddState("Reaccion", AnimationClip.StandInCreate("Esquiva", 0.6f), Leave(), Raise(new[] { p.Reacting }, new[] { p.ActionEnded }));
            c.StandInAddState("Granada", AnimationClip.StandInCreate("Granada", 0.8f), Leave(), Raise(new[] { p.Reacting, p.ThrowingGrenade }, new[] { p.ActionEnded }));
            c.StandInAddState("Danyo", AnimationClip.StandInCreate("Danyo", 0.6f), Leave(), Raise(new[] { p.Reacting }, new[] { p.ReactionEnded }));
            c.StandInAddState("Forcejear", AnimationClip.StandInCreate("Forcejear", 1f), Raise(new[] { p.Reacting }, new GameEvent[0]));
            c.StandInAddState("Liberarse", AnimationClip.StandInCreate("Liberarse", 0.8f), Leave(), Raise(new[] { p.MeleeAttacking }, new[] { p.ReactionEnded }));
            c.StandInAddState("LiberarseDirecto", AnimationClip.StandInCreate("LiberarseDirecto", 0.5f), Leave(), Raise(new GameEvent[0], new[] { p.ReactionEnded }));
            return c;
        }

        private static StateMachineBehaviour Leave()
        {
            StateTransition leave = Asset<StateTransition>("Leave");
            leave.m_next = "Idle";
            return leave;
        }

        private static StateMachineBehaviour Raise(GameEvent[] enter, GameEvent[] exit)
        {
            AnimatorStateEvent events = Asset<AnimatorStateEvent>("Events");
            events.m_enterEvents = new List<GameEvent>(enter);
            events.m_exitEvents = new List<GameEvent>(exit);
            return events;
        }

        /// <summary>A new prefab root on the shared prefab shelf, on the given layer.</summary>
        internal static GameObject Prefab(string name, int layer = 0)
        {
            return GameAssets.Prefab(name, go => go.layer = layer);
        }

        /// <summary>The object's component of that kind, added if a required-component rule has not added it yet.</summary>
        internal static T Get<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        internal static GameObject Child(GameObject parent, string name, Vector3 localPosition, int layer = -1)
        {
            GameObject go = new GameObject(name);
            go.layer = layer < 0 ? parent.layer : layer;
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A blank pooled effect (a particle system with no emitters).</summary>
        internal static GameObject Effect(string name, int layer = 0)
        {
            GameObject go = Prefab(name, layer);
            AddParticles(go);
            return go;
        }

        internal static ParticleSystemInstance AddParticles(GameObject go)
        {
            ParticleSystemInstance particles = go.AddComponent<ParticleSystemInstance>();
            particles.m_isPaused = GameAssets.Level.IsPaused;
            particles.m_childrenSystemsEmissionRates = new List<float>();
            return particles;
        }

        private static WeaponStats Stats(string name, DamageType type, int damage, Ammo p1, Ammo p2, GameObject projectile, GameObject particles)
        {
            LevelAssets l = GameAssets.Level;
            WeaponStats stats = Asset<WeaponStats>(name);
            stats.m_clipFirstShot = l.ShotStart;
            stats.m_clipCyclicShot = type == DamageType.Fire ? l.FlameLoop : l.ShotLoop;
            stats.m_clipLastShot = l.ShotEnd;
            stats.m_damageType = type;
            stats.m_damagePerImpact = damage;
            stats.m_shotsPerSecond = 10;
            stats.m_radius = 0.3f;
            stats.m_ammoPlayer1 = p1;
            stats.m_ammoPlayer2 = p2;
            stats.m_loopAudioClipDelay = Float(0.1f);
            stats.m_distanceToShowShotFx = Float(1f);
            stats.m_maxShotDistance = Float(100f);
            stats.m_crosshairSprite = new Sprite();
            stats.m_projectile = projectile;
            stats.m_shootingParticles = particles;
            return stats;
        }

        private static T Weapon<T>(GameObject player, string name, PlayerAssets p, WeaponStats stats) where T : Weapon
        {
            GameObject go = Child(player, name, new Vector3(0.3f, 1.2f, 0.4f));
            T weapon = go.AddComponent<T>();
            weapon.m_stats = stats;
            GameAssets.Set(weapon, "m_currentWeapon", p.CurrentWeapon);
            GameAssets.Set(weapon, "m_shootImpactHit", p.ShootImpactHit);
            GameAssets.Set(weapon, "m_currentCrosshairSprite", p.CrosshairSprite);
            weapon.m_shootOrigin = Child(go, "ShootOrigin", new Vector3(0f, 0f, 0.5f)).transform;
            weapon.m_playerShootEvent = p.Shot;
            weapon.m_forcePlayerWeaponChange = p.ForceWeaponChange;
            return weapon;
        }

        /// <summary>A player character with movement, shooting, three weapons, health, evasion, grenade and break-free.</summary>
        internal static GameObject PlayerCharacter(string name, PlayerAssets p, PlayableCharacterStats stats = null)
        {
            LevelAssets l = GameAssets.Level;
            GameObject go = Prefab(name, 9);
            go.tag = "Player";
            go.AddComponent<Animator>();
            go.AddComponent<SimpleAnimation>();
            go.AddComponent<AudioSource>();
            go.AddComponent<Rigidbody>();
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 1f, 0f);
            body.size = new Vector3(0.6f, 2f, 0.6f);
            Transform chest = Child(go, "Chest", new Vector3(0f, 1.3f, 0f)).transform;
            Shadow(go, chest);

            PlayerStateManager state = Get<PlayerStateManager>(go);
            state.m_playerNumber = Int(p.Number);
            state.m_playerIsCaught = p.IsCaught;
            state.m_inCinematicMode = l.InCinematicMode;
            state.m_isPaused = l.IsPaused;
            state.m_playableCharacterStats = stats ?? p.Stats;
            state.m_currentPlayerState = p.CurrentState;
            state.m_movementState = p.MovementState;
            state.m_specialState = p.SpecialState;
            state.m_timeToSpecialAnimation = Float(10f);

            PlayerAnimationManager animation = Get<PlayerAnimationManager>(go);
            animation.m_currentPlayerAnimator = p.CurrentAnimator;
            animation.m_playerAnimator = p.Controller;
            animation.m_playerWindAnimator = p.Controller;
            animation.m_inCinematicMode = l.InCinematicMode;
            animation.m_isPaused = l.IsPaused;

            PlayerHealthManager health = Get<PlayerHealthManager>(go);
            health.m_initialHealth = Int(p.Lives);
            health.m_shakeDuration = Float(0f);
            health.m_shakeAmount = Float(0f);
            health.m_blinkingDuration = Float(1f);
            health.m_numberOfBlinks = Int(5);
            health.m_timeToDestroy = Float(0f);
            health.m_playerIsDead = p.IsDead;
            health.m_playerIsRecovering = p.IsRecovering;
            health.m_playerIsCaught = p.IsCaught;
            health.m_canReact = p.CanReact;
            health.m_playerCurrentHealth = Int(p.Lives);
            health.m_playerNumber = Int(p.Number);
            health.m_timeToRecover = Float(1.5f);
            health.m_playerDamagedEvent = p.Damaged;
            health.m_playerAddHealthEvent = p.HealthAdded;

            PlayerMovement movement = Get<PlayerMovement>(go);
            movement.m_isPaused = l.IsPaused;
            movement.m_simplifiedControlActive = p.SimplifiedControlActive;
            movement.m_playerCanMove = p.CanMove;
            movement.m_playerIsMoving = p.IsMoving;
            movement.m_playerIsShooting = p.IsShooting;
            movement.m_multiplayerEnabled = GameAssets.GameStats.m_inMultiplayerMode;
            movement.m_profundidadDelJugador = l.PlayerDepth;
            movement.m_distanceBetweenPlayers = l.DistanceBetweenPlayers;
            movement.m_maxDistanceBetweenPlayers = l.MaxDistanceBetweenPlayers;

            PlayerShooting shooting = Get<PlayerShooting>(go);
            shooting.m_playerShootPermission = p.ShootPermission;
            shooting.m_playerIsShooting = p.IsShooting;
            shooting.m_playerIsShootingGrenade = p.IsShootingGrenade;
            shooting.m_playerIsChangingWeapon = p.IsChangingWeapon;
            shooting.m_shootImpactHit = p.ShootImpactHit;
            shooting.m_currentWeapon = p.CurrentWeapon;
            shooting.m_playerStartedShooting = p.StartedShooting;
            shooting.m_playerStopedShooting = p.StoppedShooting;

            PlayerRotation rotation = Get<PlayerRotation>(go);
            rotation.m_playerChest = chest;
            rotation.m_minTurningAngle = Float(10f);
            rotation.m_maxTurningAngle = Float(60f);
            rotation.m_isPaused = l.IsPaused;

            PlayerEvasion evasion = Get<PlayerEvasion>(go);
            evasion.m_rightEvasionEffect = Effect("EvasionRight");
            evasion.m_leftEvasionEffect = Effect("EvasionLeft");
            evasion.m_specialLeftEvasionEffect = evasion.m_leftEvasionEffect;
            evasion.m_specialRightEvasionEffect = evasion.m_rightEvasionEffect;
            evasion.m_canReact = p.CanReact;
            evasion.m_canEvade = p.CanEvade;
            evasion.m_canDoSpecialEvade = p.CanDoSpecialEvade;
            evasion.m_isPaused = l.IsPaused;

            PlayerCaught caught = Get<PlayerCaught>(go);
            caught.m_playerIsCaught = p.IsCaught;
            caught.m_inCinematicMode = l.InCinematicMode;
            caught.m_rotationDuration = Float(0.2f);
            caught.m_isPaused = l.IsPaused;

            PlayerGrenadeShot grenade = Get<PlayerGrenadeShot>(go);
            grenade.m_grenadeAmmo = p.GrenadeAmmo;
            grenade.m_initialGrenades = Int(3);
            grenade.m_canReact = p.CanReact;
            grenade.m_canShoot = p.ShootPermission;
            grenade.m_grenadeProjectile = Grenade();
            grenade.m_grenadeShotEffect = Effect("GrenadeShot");
            grenade.m_grenadeShotAudioClip = l.GrenadeShot;
            grenade.m_playerShotGrenadeEvent = p.ShotGrenade;
            grenade.m_updateGrenadeUI = p.GrenadeUiUpdated;

            GameObject bullet = Bullet();
            MachinegunWeapon machinegun = Weapon<MachinegunWeapon>(go, "Machinegun", p,
                Stats("Machinegun", DamageType.Normal, 1, GameAssets.Players[0].MachinegunAmmo, GameAssets.Players[1].MachinegunAmmo, bullet, Prefab("MuzzleFlash")));
            HeavyMachinegunWeapon heavy = Weapon<HeavyMachinegunWeapon>(go, "HeavyMachinegun", p,
                Stats("HeavyMachinegun", DamageType.Normal, 2, GameAssets.Players[0].HeavyMachinegunAmmo, GameAssets.Players[1].HeavyMachinegunAmmo, HeavyBullet("HeavyBullet"), Prefab("HeavyMuzzleFlash")));
            heavy.m_extraProjectile = HeavyBullet("HeavyBulletPair");
            heavy.m_shellsOrigin = Child(heavy.gameObject, "ShellsOrigin", Vector3.zero).transform;
            heavy.gameObject.SetActive(false);
            GameObject flame = Effect("Flame");
            flame.AddComponent<FlamethrowerTrail>();
            FlamethrowerWeapon flamethrower = Weapon<FlamethrowerWeapon>(go, "Flamethrower", p,
                Stats("Flamethrower", DamageType.Fire, 1, GameAssets.Players[0].FlamethrowerAmmo, GameAssets.Players[1].FlamethrowerAmmo, bullet, flame));
            flamethrower.gameObject.SetActive(false);

            PlayerWeaponChange weapons = Get<PlayerWeaponChange>(go);
            weapons.m_playerCanChangeWeapon = p.CanChangeWeapon;
            weapons.m_playerWeaponChange = p.WeaponChanged;
            weapons.m_weapons = new Weapon[] { machinegun, heavy, flamethrower };
            weapons.m_ammoErrorSound = l.AmmoError;
            return go;
        }

        /// <summary>The player's shadow on the ground, under the chest wherever the player goes.</summary>
        private static void Shadow(GameObject player, Transform chest)
        {
            GameObject shadow = Child(player, "Shadow", new Vector3(0f, 0.02f, 0f));
            shadow.AddComponent<SpriteRenderer>();
            shadow.AddComponent<PlayerShadow>().m_transformToFollow = chest;
        }

        private static GameObject Bullet()
        {
            GameObject go = Prefab("Bullet", 2);
            go.AddComponent<PooledObject>();
            CommonProjectile bullet = go.AddComponent<CommonProjectile>();
            bullet.m_speed = Float(60f);
            bullet.m_nonImpactLifetime = Float(0.5f);
            bullet.m_scenarioImpactEffect = Effect("ScenarioImpact", 2);
            bullet.m_enemyImpactEffect = Effect("EnemyImpact", 2);
            bullet.m_trailDuration = Float(0.05f);
            bullet.m_maxTrailScale = Float(1f);
            bullet.m_projectileTrail = Child(go, "Trail", Vector3.zero).transform;
            return go;
        }

        /// <summary>The heavy machine gun's bullet: two trails that stretch, an impact effect where it stops.</summary>
        private static GameObject HeavyBullet(string name)
        {
            GameObject go = Prefab(name, 2);
            go.AddComponent<PooledObject>();
            HeavyMachinegunProjectile bullet = go.AddComponent<HeavyMachinegunProjectile>();
            bullet.m_speed = Float(80f);
            bullet.m_nonImpactLifetime = Float(0.5f);
            bullet.m_scenarioImpactEffect = Effect("HeavyScenarioImpact", 2);
            bullet.m_enemyImpactEffect = Effect("HeavyEnemyImpact", 2);
            bullet.m_trailDuration = Float(0.05f);
            bullet.m_maxTrailScale = Float(1f);
            bullet.m_projectileTrails = new[] { Child(go, "TrailLeft", Vector3.left * 0.05f).transform, Child(go, "TrailRight", Vector3.right * 0.05f).transform };
            return go;
        }

        private static GameObject Grenade()
        {
            GameObject explosion = Effect("GrenadeExplosion", 2);
            GrenadeExplosion blast = explosion.AddComponent<GrenadeExplosion>();
            blast.m_damage = Int(3);
            blast.m_explosionRadius = Float(2.5f);
            blast.m_layerMask = LayerMask.GetMask("Enemies", "DestructibleEnvironment");
            blast.m_explosionAudioData = GameAssets.Level.GrenadeBlast;

            GameObject trail = Effect("GrenadeTrail", 2);
            GrenadeTrail follow = trail.AddComponent<GrenadeTrail>();
            follow.m_currentParticles = trail.GetComponent<ParticleSystemInstance>();

            GameObject go = Prefab("Grenade", 2);
            go.AddComponent<PooledObject>();
            GrenadeProjectile grenade = go.AddComponent<GrenadeProjectile>();
            grenade.m_speed = Float(15f);
            grenade.m_nonImpactLifetime = Float(3f);
            grenade.m_layerMask = LayerMask.GetMask("Default", "Enemies", "DestructibleEnvironment");
            grenade.m_grenadeExplosion = explosion;
            grenade.m_grenadeTrail = follow;
            return go;
        }

        /// <summary>The common enemy's data (or, under another name, that of a kind built on it), filled through the game's own XML data types.</summary>
        private static EnemyData EnemyData(string name = "ZombieComun")
        {
            return EnemyData(name, new ZombiIAData
            {
                m_velocidad = "1",
                m_velocidadAlCorrer = "2",
                m_detenerseAlRecibirDanyo = "false",
                m_agarrarBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false", m_mirarAlJugador = "true", m_frameParaAgarrar = "30", m_distanciaParaAgarrar = "1.2", m_distanciaAgarrando = "0.8" },
            }, new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] });
        }

        /// <summary>An enemy's data with one vital body zone of 3 energy, filled through the game's own XML data types.</summary>
        internal static EnemyData EnemyData(string name, ZombiIAData ia, ArmasZombieData weapon)
        {
            EnemyData data = Asset<EnemyData>(name);
            data.SetData(new ZombieRawData
            {
                m_nombre = name,
                m_escala = "1",
                m_puntuacionAlMorir = "100",
                m_mallas = new MallaZombieData[0],
                m_zonasDeImpacto = new[] { new ZonaDeImpactoEnemyData { m_malla = "cuerpo", m_energia = "3", m_volumenDeColision = "cuerpo", m_isVital = "true" } },
                m_armas = new[] { weapon },
                m_ia = ia,
                m_animaciones = new AnimationsZombie(),
                m_sonidos = new SonidosZombieRaw(),
                m_sonidosDeImpacto = new SonidosZombieData[0],
            });
            data.m_ia.m_iniciarIaInmediatamente = true;
            data.m_burningTime = 2f;
            return data;
        }

        internal static GameObject CommonEnemy()
        {
            return EnemyPrefab(EnemyData(), GameAssets.Level.GrabState);
        }

        /// <summary>The tutorial enemy: the common enemy with TutorialEnemy, fields as Level1's scene sets them.</summary>
        internal static GameObject TutorialZombie()
        {
            LevelAssets l = GameAssets.Level;
            GameObject go = EnemyPrefab(EnemyData("ZombieTutorial"), l.GrabState);
            TutorialEnemy tutorial = go.AddComponent<TutorialEnemy>();
            tutorial.m_globalGameStats = GameAssets.GameStats;
            tutorial.m_canSpawnEnemies = l.CanSpawnEnemies;
            tutorial.m_canCountTime = l.CanCountTime;
            return go;
        }

        /// <summary>The ogre: walks up and grabs as the common enemy does; its first 10 points of damage only make it guard.</summary>
        internal static GameObject Ogre()
        {
            OgroEnemy ogre = EnemyPrefab<OgroEnemy>(EnemyData("ZombieOgro"), GameAssets.Level.GrabState).GetComponent<OgroEnemy>();
            ogre.energiaCubrirse = 10;
            ogre.m_tiempoEntreImpactos = 0.3f;
            ogre.m_tiempoCubriendose = 1f;
            return ogre.gameObject;
        }

        /// <summary>The explosive enemy: walks up and grabs; its death blows up what stands within 2.5 units.</summary>
        internal static GameObject ExplodingEnemy()
        {
            ExplosiveEnemy enemy = EnemyPrefab<ExplosiveEnemy>(EnemyData("ZombieExplosivo"), GameAssets.Level.GrabState).GetComponent<ExplosiveEnemy>();
            enemy.m_damageAtExplosion = Int(3);
            enemy.m_explosionRadius = Float(2.5f);
            enemy.m_explosionCenterOffset = new Vector3Reference { ConstantValue = new Vector3(0f, 1f, 0f) };
            enemy.m_explosionLayerMask = LayerMask.GetMask("Enemies", "DestructibleEnvironment");
            enemy.m_destructibleADesactivar = Barricade;
            return enemy.gameObject;
        }

        /// <summary>The melee enemy: walks up, runs the last stretch, strikes whoever is near, backs off and comes again.</summary>
        internal static GameObject MeleeEnemy()
        {
            EnemyData data = EnemyData("ZombieGolpeador", new ZombiIAData
            {
                m_velocidad = "2",
                m_velocidadAlCorrer = "4",
                m_detenerseAlRecibirDanyo = "false",
                m_cuerpoACuerpoBehaviourData = new IAZombieBehaviourData
                {
                    m_puedeAtacar = "false", m_mirarAlJugador = "true", m_distanciaParaEmpezarACorrer = "6", m_distanciaParaAtacar = "1.2",
                    m_frameParaGolpear = "15", m_tiempoVolver = "0.5", m_correrAlVolver = "true", m_tiempoEsperaEntreAtaques = "0.5", m_encararEnEsperaEntreAtaques = "true",
                },
            }, new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] });
            // The length of its strike animation, which the clip would give.
            data.m_ia.m_behaviours[0].m_duracionAnimacionAtacar = 1f;
            data.m_eventAnimations = new[] { new EventAnimationZombie { m_nombre = "Rugido", m_fichero = "Enemigos/Rugido.fbx", m_eventAnimation = AnimationClip.StandInCreate("Rugido", 1f) } };
            CuerpoACuerpoEnemyState state = Asset<CuerpoACuerpoEnemyState>("CuerpoACuerpo");
            state.m_layerMask = LayerMask.GetMask("Player");
            GameObject go = EnemyPrefab(data, state);
            GameObject cup = Child(go, "taza", new Vector3(0.4f, 1.4f, 0f));
            cup.AddComponent<MeshRenderer>();
            cup.SetActive(false);
            go.GetComponent<Enemy>().m_props = new[] { cup };
            return go;
        }

        /// <summary>The thrower: stands where it appears and throws a stone at the player every one to two seconds.</summary>
        internal static GameObject ThrowerEnemy()
        {
            return ThrowerEnemy<EnemyProyectile>("ZombieLanzador", null, "1");
        }

        /// <summary>A thrower whose stone is that kind of projectile, with the data's movement type and speed.</summary>
        internal static GameObject ThrowerEnemy<T>(string name, string movement, string speed) where T : EnemyProyectile
        {
            return StoneThrower<T>(name, new ZombiIAData
            {
                m_velocidad = "0",
                m_detenerseAlRecibirDanyo = "false",
                m_paradoBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "true", m_mirarAlJugador = "true", m_rangoDeTiempoParaAtacar = "1 2" },
            }, Asset<ParadoEnemyState>("Parado"), movement, speed);
        }

        /// <summary>An enemy that throws stones at the player: its animator's throw state launches the stone it holds.</summary>
        internal static GameObject StoneThrower<T>(string name, ZombiIAData ia, EnemyState state, string movement = null, string speed = "1") where T : EnemyProyectile
        {
            EnemyData data = EnemyData(name, ia, new ArmasZombieData
            {
                prop = "Piedra",
                tipoDeMovimiento = movement,
                velocidadMovimientoProyectil = speed,
                anguloTiro = "20",
                frameLanzarProp = "0",
                m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0],
            });
            // The throw's animation length, which the clip would give.
            data.m_animations.m_launchProjectileDuration = 0.5f;
            GameObject go = EnemyPrefab(data, state);
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.name = name + "Controller";
            controller.StandInAddState("Idle", AnimationClip.StandInCreate("Idle", 1f));
            controller.StandInAddState("LaunchProjectile", AnimationClip.StandInCreate("Lanzar", 0.5f), Asset<EnemyProjectileLauncher>("Lanzar"));
            go.GetComponent<Animator>().runtimeAnimatorController = controller;

            GameObject stone = Child(go, "Piedra", new Vector3(0.4f, 1.6f, 0f), 2);
            stone.AddComponent<PooledObject>();
            SphereCollider sphere = stone.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 0.3f;
            stone.AddComponent<MeshRenderer>();
            EnemyProyectile projectile = stone.AddComponent<T>();
            projectile.m_impactSound = GameAssets.Level.Damage;
            go.GetComponent<Enemy>().m_attackProp = stone;
            return go;
        }

        /// <summary>The advancer (Avanzar): walks 6 m toward the player with short pauses, stops there and throws stones.</summary>
        internal static GameObject AdvancingEnemy()
        {
            return StoneThrower<EnemyProyectile>("ZombieAvanzador", new ZombiIAData
            {
                m_velocidad = "1.5",
                m_detenerseAlRecibirDanyo = "false",
                m_avanzarBehaviourData = new IAZombieBehaviourData
                {
                    m_desplazamientoDeDestinoEnZ = "6", m_pararAlLlegarAlDestino = "true", m_puedePararse = "true",
                    m_rangoDeTiempoParaPararse = "1 2", m_rangoDeTiempoDeEstarParado = "0.5 1", m_rangoDeTiempoParaAtacar = "2 3",
                },
            }, Asset<AvanzarEnemyState>("Avanzar"));
        }

        /// <summary>The crosser (Cruzar): walks from side to side with short pauses, throwing stones, and leaves after three crossings.</summary>
        internal static GameObject CrossingEnemy()
        {
            return StoneThrower<EnemyProyectile>("ZombieCruzador", new ZombiIAData
            {
                m_velocidad = "2",
                m_detenerseAlRecibirDanyo = "false",
                m_cruzarBehaviourData = new IAZombieBehaviourData
                {
                    m_numeroDeVueltas = "3", m_limiteIzquierdaEnX = "4", m_limiteDerechaEnX = "4", m_puedePararse = "true",
                    m_rangoDeTiempoParaPararse = "1.5 2.5", m_rangoDeTiempoDeEstarParado = "0.5 1", m_rangoDeTiempoParaAtacar = "2 3",
                },
            }, Asset<CruzarEnemyState>("Cruzar"));
        }

        /// <summary>The zigzagger (Zigzaguear): moves to a new spot near where it came, mounts, throws two stones, dismounts, and again.</summary>
        internal static GameObject ZigzaggingEnemy()
        {
            GameObject go = StoneThrower<EnemyProyectile>("ZombieZigzagueante", new ZombiIAData
            {
                m_velocidad = "3",
                m_detenerseAlRecibirDanyo = "false",
                m_zigzaguearBehaviourData = new IAZombieBehaviourData
                {
                    m_tiempoDesmontado = "1", m_radio = "3", m_tiempoDePie = "1.5", m_numeroDeAtaquesDePie = "2", m_rangoDeTiempoParaAtacar = "0.5 1",
                },
            }, Asset<ZigzaguearEnemyState>("Zigzaguear"));
            // The mounting animation's length, which the clip would give.
            go.GetComponent<Enemy>().m_data.m_animations.m_mountDuration = 0.5f;
            return go;
        }

        /// <summary>The crow (Cuervo): flies at the player and swoops, circles back over the stage, swoops once more and flies off.</summary>
        internal static GameObject CrowEnemy()
        {
            EnemyData data = EnemyData("ZombieCuervo", new ZombiIAData
            {
                m_velocidad = "4", m_velocidadAlCorrer = "5", m_detenerseAlRecibirDanyo = "false",
                m_cuervoBehaviourData = new IAZombieBehaviourData
                {
                    m_puedeAtacar = "false", m_altura = "1.5", m_distanciaParaAtacar = "2.5", m_numeroDeAtaques = "2", m_frameParaGolpear = "15", m_radioDeDanyo = "3",
                },
            }, new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] });
            // The swoop's animation length, which the clip would give.
            data.m_animations.m_chargeDuration = 1f;
            return EnemyPrefab(data, GameAssets.Asset<CuervoEnemyState>("Cuervo", s => s.m_layerMask = LayerMask.GetMask("Player")));
        }

        /// <summary>The suicide runner (Suicide): runs at the player and explodes on reaching them; its fuse (EnemyAutodestroyer) kills it after 7 s.</summary>
        internal static GameObject SuicideEnemy()
        {
            EnemyData data = EnemyData("ZombieSuicida", new ZombiIAData
            {
                m_velocidadAlCorrer = "2", m_detenerseAlRecibirDanyo = "false",
                m_arremeterBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false", m_mirarAlJugador = "true", m_explota = "true" },
            }, new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] });
            SuicideEnemyState state = Asset<SuicideEnemyState>("Suicide");
            state.m_particulasExplosion = Effect("ExplosionSuicida");
            state.m_sonidoExplosion = GameAssets.Level.GrenadeBlast;
            GameObject go = EnemyPrefab(data, state);
            go.AddComponent<EnemyAutodestroyer>().m_timeToDestroy = 7f;
            return go;
        }

        /// <summary>The scared one (Asustado): walks up in front of the player, then runs about madly for 6 s and runs off.</summary>
        internal static GameObject ScaredEnemy()
        {
            EnemyData data = EnemyData("ZombieAsustado", new ZombiIAData
            {
                m_velocidad = "1.5", m_velocidadAlCorrer = "4", m_detenerseAlRecibirDanyo = "false",
                m_asustadoBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false", m_tiempoParaIrse = "6" },
            }, new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] });
            return EnemyPrefab(data, GameAssets.Asset<AsustadoEnemyState>("Asustado", s => s.m_layerMask = LayerMask.GetMask("Player")));
        }

        /// <summary>An enemy prefab from its data and first state, with one vital body volume.</summary>
        internal static GameObject EnemyPrefab(EnemyData data, EnemyState state)
        {
            return EnemyPrefab<Enemy>(data, state);
        }

        /// <summary>The same, with that kind of Enemy component.</summary>
        internal static GameObject EnemyPrefab<T>(EnemyData data, EnemyState state) where T : Enemy
        {
            LevelAssets l = GameAssets.Level;
            GameObject go = Prefab(data.name, 11);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            Enemy enemy = go.AddComponent<T>();
            enemy.m_debug = true;
            enemy.m_data = data;
            enemy.m_currentIaData = data.m_ia;
            enemy.m_currentBehaviour = data.m_ia.m_behaviours[0];
            enemy.m_currentState = state;
            enemy.m_enemyDeathEvent = l.EnemyDeath;
            enemy.m_enemyDestroyedEvent = l.EnemyDestroyed;
            enemy.m_inCinematicMode = Bool(l.InCinematicMode);
            enemy.m_isPause = Bool(l.IsPaused);
            enemy.m_additionalPartsToFade = new Renderer[0];
            enemy.m_props = new GameObject[0];

            GameObject body = Child(go, "cuerpo", Vector3.zero);
            BoxCollider box = body.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 1.25f, 0f);
            box.size = new Vector3(1f, 1.5f, 0.6f);
            EnemyCollisionVolume volume = body.AddComponent<EnemyCollisionVolume>();
            volume.m_enemy = enemy;
            volume.m_zone = new ImpactZoneZombie(new ZonaDeImpactoEnemyData { m_malla = "cuerpo", m_energia = "3", m_volumenDeColision = "cuerpo", m_isVital = "true" });
            volume.m_mesh = Child(body, "Mesh", Vector3.zero);
            volume.m_mesh.AddComponent<MeshRenderer>();
            enemy.m_colliders = new Collider[] { box };
            return go;
        }

        internal static GameObject AmmoItem()
        {
            AmmoItem item = Item<AmmoItem>("AmmoItem");
            item.m_player1Ammo = GameAssets.Players[0].FlamethrowerAmmo;
            item.m_player2Ammo = GameAssets.Players[1].FlamethrowerAmmo;
            item.m_player1AmmoUiUpdateEvent = GameAssets.Players[0].AmmoUiUpdated;
            item.m_player2AmmoUiUpdateEvent = GameAssets.Players[1].AmmoUiUpdated;
            item.m_amount = Int(20);
            return item.gameObject;
        }

        internal static GameObject LifeItem()
        {
            LifeItem item = Item<LifeItem>("LifeItem");
            item.m_player1CurrentHealth = GameAssets.Players[0].Lives;
            item.m_player2CurrentHealth = GameAssets.Players[1].Lives;
            item.m_player1AddHealth = GameAssets.Players[0].HealthAdded;
            item.m_player2AddHealth = GameAssets.Players[1].HealthAdded;
            return item.gameObject;
        }

        internal static GameObject ContinueItem()
        {
            ContinueItem item = Item<ContinueItem>("ContinueItem");
            item.m_globalGameStats = GameAssets.GameStats;
            item.m_currentStoryContinues = GameAssets.Level.Credits;
            item.m_currentArcadeContinues = GameAssets.Level.Credits;
            return item.gameObject;
        }

        /// <summary>A pick-up prefab with the fields every item shares.</summary>
        private static T Item<T>(string name) where T : Item
        {
            LevelAssets l = GameAssets.Level;
            GameObject go = Prefab(name);
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 0.5f;
            T item = go.AddComponent<T>();
            item.m_score = Int(50);
            item.m_probabilidadAparicion = Float(100f);
            item.m_distanceToPlayer = Float(1.5f);
            item.m_lifetime = Float(10f);
            item.m_maxJump = Float(1f);
            item.m_jumpDuration = Float(0.5f);
            item.m_player1DirectionFactor = GameAssets.Players[0].DirectionFactor;
            item.m_player2DirectionFactor = GameAssets.Players[1].DirectionFactor;
            item.m_nextItemTargetPosition = l.NextItemTarget;
            item.m_itemMesh = Child(go, "Mesh", Vector3.zero);
            item.m_isPaused = Bool(l.IsPaused);
            return item;
        }

        internal static CameraOrientationEvent View(string name, Vector3 position, Vector3 target)
        {
            CameraOrientationEvent view = Asset<CameraOrientationEvent>(name);
            view.m_name = name;
            view.m_position = new Vector3Reference { ConstantValue = position };
            view.m_target = new Vector3Reference { ConstantValue = target };
            view.m_tiempoTransicion = Float(1f);
            view.m_tiempoEspera = Float(0f);
            return view;
        }

        internal static Generador Spawner(string name, float second, float x, string enemy = "ZombieComun")
        {
            return new Generador
            {
                m_nombre = name,
                m_minuto = "0",
                m_segundo = "0",
                m_posicion = x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0 14",
                m_tiempoParaVolverAEmpezar = "0",
                m_eventoAlActivar = name,
                m_generaEn = new GeneraEn { m_minuto = "0", m_segundo = second.ToString(System.Globalization.CultureInfo.InvariantCulture), m_enemigo = "Enemigos/" + enemy + ".xml" },
            };
        }

        /// <summary>Waves through the game's XML data types; each spawner gets the enemy prefab its enemy file names.</summary>
        internal static EnemyGenerator Waves(string name, params Grupo[] groups)
        {
            EnemyGenerator generator = Asset<EnemyGenerator>(name);
            generator.SetData(new GeneradoresData { m_segundoInicial = "0", m_grupos = groups });
            foreach (EnemyGroup group in generator.m_groups)
            {
                foreach (SpawnerInstance spawner in group.m_spawners)
                {
                    spawner.m_enemyPrefab = spawner.m_enemyData == "ZombieGolpeador" ? GameAssets.MeleeEnemy
                        : spawner.m_enemyData == "ZombieLanzador" ? GameAssets.ThrowerEnemy
                        : spawner.m_enemyData == "ZombieTutorial" ? GameAssets.TutorialZombie
                        : spawner.m_enemyData == "ZombieOgro" ? GameAssets.Ogre
                        : spawner.m_enemyData == "ZombieExplosivo" ? GameAssets.ExplodingEnemy
                        : spawner.m_enemyData == "ZombieBumeran" ? GameAssets.BoomerangThrower
                        : spawner.m_enemyData == "ZombieViento" ? GameAssets.WindThrower
                        : spawner.m_enemyData == "ZombieAvanzador" ? GameAssets.Shared("ZombieAvanzador", AdvancingEnemy)
                        : spawner.m_enemyData == "ZombieCruzador" ? GameAssets.Shared("ZombieCruzador", CrossingEnemy)
                        : spawner.m_enemyData == "ZombieZigzagueante" ? GameAssets.Shared("ZombieZigzagueante", ZigzaggingEnemy)
                        : spawner.m_enemyData == "ZombieCuervo" ? GameAssets.Shared("ZombieCuervo", CrowEnemy)
                        : spawner.m_enemyData == "ZombieSuicida" ? GameAssets.Shared("ZombieSuicida", SuicideEnemy)
                        : spawner.m_enemyData == "ZombieAsustado" ? GameAssets.Shared("ZombieAsustado", ScaredEnemy)
                        : spawner.m_enemyData == "ZombieZigzag" ? GameAssets.ZigzagThrower : GameAssets.CommonEnemy;
                    spawner.m_activadores = spawner.m_activadores ?? new string[0];
                    spawner.m_desactivadores = spawner.m_desactivadores ?? new string[0];
                }
            }
            return generator;
        }

        /// <summary>
        /// A level's stage: the data (bounds, camera, time, music), the normal view, a fog particle
        /// system, the two level-end events and three crates (ammo, life, continue).
        /// </summary>
        internal static LevelSetup Stage(string name, int id, float cleanUpTarget, EnemyGenerator waves)
        {
            LevelAssets l = GameAssets.Level;
            CameraOrientationEvent view = View("Normal", new Vector3(0f, 1.5f, -8.5f), new Vector3(0f, 1.5f, 10f));
            LevelSetup setup = new LevelSetup();
            setup.Data = Asset<LevelData>(name);
            setup.Data.m_nombre = name;
            setup.Data.m_levelId = id;
            setup.Data.m_profundidadDelJugador = l.PlayerDepth.Value;
            setup.Data.m_sceneXMin = -10f;
            setup.Data.m_sceneXMax = 10f;
            setup.Data.m_cameraXMin = -5f;
            setup.Data.m_cameraXMax = 5f;
            setup.Data.m_CameraFov = 40f;
            setup.Data.m_tiempo = 300f;
            setup.Data.m_objetivoDePuntuacionDeDestruccion = cleanUpTarget;
            setup.Data.m_tiempoFadeAlComenzar = 1f;
            setup.Data.m_normalCameraOrientation = view;
            setup.Data.m_maxDistanceBetweenPlayers = l.MaxDistanceBetweenPlayers;
            setup.Data.m_musicFile = GameAssets.Sound("Musica" + name, 90f, true, true);
            setup.Enemies = waves;
            setup.CameraEvents = Asset<CameraOrientationEventHolder>(name + "Views");
            setup.CameraEvents.m_cameraOrientationevents = new[] { view };
            setup.Particles = Asset<SceneParticleSystemContainer>(name + "Particles");
            setup.Particles.m_sceneParticleSystems = new[] { new SceneParticleSystem { m_fichero = Effect("Niebla"), m_posicion = new Vector3(0f, 0.5f, 12f) } };
            setup.Events = Asset<LevelEventsContainer>(name + "Events");
            // The events the level's end runs: a cinematic one that takes the players' controls,
            // then the one before the count, which puts up the results.
            EventData lastDeath = new EventData(new EventDataRaw { m_nombre = "FinalNivelMuerteUltimoEnemigo", m_esCinematico = "true", m_eventActions = new EventActionRaw[0] }, "");
            EventData results = new EventData(new EventDataRaw { m_nombre = "FinalNivelAntesDeRecuento", m_eventActions = new EventActionRaw[0] }, "");
            setup.Events.m_eventDatas = new[] { lastDeath, results };
            List<LevelStadistics> statistics = GameAssets.PersistentData.m_levelStatistics;
            setup.Statistics = statistics[Mathf.Min(id, statistics.Count) - 1];
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("Caja", new Vector3(3f, 1.5f, 8f)));
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("CajaVida", new Vector3(-3f, 1.5f, 8f)));
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("CajaContinuar", new Vector3(-6f, 1.5f, 8f)));
            setup.DestructibleItems["CajaVida"] = GameAssets.LifeItem;
            setup.DestructibleItems["CajaContinuar"] = GameAssets.ContinueItem;
            return setup;
        }

        internal static LevelSetup Level1()
        {
            LevelSetup setup = Stage("Level1", 1, 3f, Waves("Level1Waves",
                new Grupo { m_nombre = "Oleada1", m_generadores = new[] { Spawner("Zombi1", 1f, 0f, "ZombieTutorial") } },
                new Grupo { m_nombre = "Oleada2", m_generadores = new[] { Spawner("Zombi2", 0.5f, 0f), Spawner("Zombi3", 3f, 0f) } }));
            setup.Data.m_unlocksNewCharacter = true;
            setup.Data.m_characterSuitsState = GameAssets.PersistentData.m_charactersSuitsStates[1];
            return setup;
        }

        /// <summary>An ordinary level: a melee enemy with a thrower, then a common enemy, then one of each, then (but in Level2) the level's own kinds and its state kind.</summary>
        internal static LevelSetup Ordinary(int id)
        {
            string name = "Level" + id;
            Generador[] kinds = Kinds(id);
            // Five kills by the third wave's end reach a target of 4 (the level ends); above them the
            // kinds' wave and then the state kind's wave come.
            LevelSetup setup = Stage(name, id, kinds.Length == 0 ? 4f : 6f + kinds.Length, Waves(name + "Waves",
                new Grupo { m_nombre = "Oleada1", m_generadores = new[] { Spawner("Golpeador1", 3f, -1f, "ZombieGolpeador"), Spawner("Lanzador1", 3.5f, 4f, "ZombieLanzador") } },
                new Grupo { m_nombre = "Oleada2", m_generadores = new[] { Spawner("Zombi1", 1f, 0f) } },
                new Grupo { m_nombre = "Oleada3", m_generadores = new[] { Spawner("Zombi2", 0.5f, 2f), Spawner("Golpeador2", 2.5f, -2f, "ZombieGolpeador") } },
                new Grupo { m_nombre = "Oleada4", m_generadores = kinds },
                new Grupo { m_nombre = "Oleada5", m_generadores = StateKinds(id) }));
            setup.Events.m_eventDatas = OrdinaryEvents(name);
            setup.PlayFirstEventAtStart = true;
            setup.Scenery = true;
            if (id == 7)
            {
                setup.Destructibles.Add(new KeyValuePair<string, Vector3>(Barricade, new Vector3(6f, 1.5f, 8f)));
                setup.Deactivators[Barricade] = "Zombi3";
            }
            return setup;
        }

        /// <summary>The enemy kinds an ordinary level brings in its fourth wave (Level2 none: it ends after the third).</summary>
        internal static Generador[] Kinds(int id)
        {
            switch (id)
            {
                case 4: return new[] { Spawner("Ogro1", 1f, 0f, "ZombieOgro") };
                case 5: return new[] { Spawner("Bumeran1", 1f, 3f, "ZombieBumeran") };
                case 7: return new[] { Spawner("Explosivo1", 1f, 0f, "ZombieExplosivo"), DeactivatedBy(Spawner("Zombi3", 1.5f, 1.5f), Barricade) };
                case 8: return new[] { Spawner("Viento1", 1f, 3f, "ZombieViento") };
                case 10: return new[] { Spawner("Zigzag1", 1f, 3f, "ZombieZigzag") };
                case 11: return new[] { Spawner("Ogro1", 1f, -2f, "ZombieOgro"), Spawner("Explosivo1", 2f, 2f, "ZombieExplosivo") };
                default: return new Generador[0];
            }
        }

        /// <summary>Level7's crate that deactivates the common enemy beside the explosive one, which names it.</summary>
        internal const string Barricade = "Barricada";

        /// <summary>A spawner that a destructible deactivates: it comes only while that one stands, and its enemy falls with it.</summary>
        private static Generador DeactivatedBy(Generador spawner, string destructible)
        {
            spawner.m_activador = "";
            spawner.m_desactivador = destructible;
            return spawner;
        }

        /// <summary>The kind of enemy, by its state asset, that each ordinary level but Level2 brings in a wave after its Kinds.</summary>
        private static readonly Dictionary<int, string> s_levelKinds = new Dictionary<int, string>
        {
            { 4, "ZombieAvanzador" }, { 5, "ZombieCruzador" }, { 7, "ZombieZigzagueante" }, { 8, "ZombieCuervo" }, { 10, "ZombieSuicida" }, { 11, "ZombieAsustado" },
        };

        /// <summary>Two enemies of the kind s_levelKinds gives the level, if any.</summary>
        private static Generador[] StateKinds(int id)
        {
            if (!s_levelKinds.TryGetValue(id, out string kind))
            {
                return new Generador[0];
            }
            return new[] { Spawner(kind + "1", 1f, 3f, kind), Spawner(kind + "2", 2.5f, -3f, kind) };
        }

        internal static LevelSetup TestControls()
        {
            Generador looping = Spawner("ZombiPrueba", 1f, 0f);
            looping.m_tiempoParaVolverAEmpezar = "2";
            LevelSetup setup = Stage("PruebaControl", 1, -1f, Waves("PruebaControlWaves", new Grupo { m_nombre = "Prueba", m_generadores = new[] { looping } }));
            setup.Data.m_pruebaControl = true;
            setup.InfiniteAmmo = true;
            return setup;
        }
    }
}
