// The scenes, built in code as the engine's scene files would hold them: every object the scripts
// read, with blank placeholders for all art and sound.
using System;
using System.Linq;
using System.Reflection;
using EZObjectPools;
using UnityEngine;
using UnityEngine.UI;

namespace WhiteHoleExample
{
    /// <summary>
    /// Each builder creates plain objects, adds the game's scripts, and wires their fields by hand
    /// or through Fill. Sprite and object names are chosen so that Show can read them back.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Only First is built directly, by Player.Start. The other three are registered and built
        /// when a scene is loaded by its name.
        /// </summary>
        public const string First = "01. Loading", Lobby = "02. Lobby", Select = "03. Select", Game = "04. Game";
        // The unit's orbit: where the tutorial's first item stops (4.5 × WORLD_SCALE).
        const float Orbit = 5.4f;

        public static void Register()
        {
            Runtime.RegisterScene(Lobby, BuildLobby);
            Runtime.RegisterScene(Select, BuildSelect);
            Runtime.RegisterScene(Game, BuildGame);
        }

        /// <summary>
        /// RectTransform always comes first, ahead of any extra types. SetParent with false makes
        /// position local to the parent; it defaults to zero.
        /// </summary>
        static GameObject Make(string name, Transform parent = null, Vector3 position = default, params Type[] types)
        {
            var go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// The blank sprite takes the object's name, so code that checks sprite names, such as
        /// Show's dial line, has something to read. The colour defaults to white.
        /// </summary>
        static SpriteRenderer Sprite(string name, Transform parent, Color? color = null)
        {
            var sr = Make(name, parent).AddComponent<SpriteRenderer>();
            sr.sprite = new Sprite { name = name };
            sr.color = color ?? Color.white;
            return sr;
        }

        /// <summary>
        /// Bullets, items, effects, the hole, the orbit and the target are built as triggers.
        /// Enemies and the unit get solid colliders.
        /// </summary>
        static GameObject Collider(GameObject go, string tag, float radius, bool trigger)
        {
            go.tag = tag;
            var c = go.AddComponent<CircleCollider2D>();
            c.radius = radius;
            c.isTrigger = trigger;
            return go;
        }

        /// <summary>
        /// For example, Sprites("portrait", 3) gives portrait0, portrait1 and portrait2.
        /// </summary>
        static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();

        // Gives every empty public field of an engine type a blank object of its own, named after
        // the field, under parent; the names listed start inactive.
        static T Fill<T>(T script, Transform parent, params string[] inactive) where T : Component
        {
            parent = parent ?? script.transform;
            foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var t = f.FieldType;
                if (t.IsArray && Makeable(t.GetElementType()))
                {
                    // An array whose first element is already set is left alone.
                    if (f.GetValue(script) is Array a && a.Length > 0 && a.GetValue(0) != null) continue;
                    var arr = Array.CreateInstance(t.GetElementType(), 3);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Create(t.GetElementType(), f.Name + i, parent, false), i);
                    f.SetValue(script, arr);
                }
                else if (f.GetValue(script) == null && Makeable(t))
                    f.SetValue(script, Create(t, f.Name, parent, inactive.Contains(f.Name)));
            }
            return script;
        }

        /// <summary>
        /// Only TextMeshScript, or a UnityEngine.Object type from the engine's own assembly that
        /// does not derive from MonoBehaviour. Fields of any other type are left for the builders
        /// to set.
        /// </summary>
        static bool Makeable(Type t) => t == typeof(TextMeshScript) || (typeof(UnityEngine.Object).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly && !t.IsSubclassOf(typeof(MonoBehaviour)));

        /// <summary>
        /// Sprite and AudioClip are plain named assets with no object. Anything else gets its own
        /// object under parent, switched off when listed as inactive. GameObject and Transform
        /// fields get the object or its transform; TextMeshScript gets a MeshRenderer and a
        /// TextMesh wired into it. A Collider2D field gets a CircleCollider2D, and any other type
        /// is added as it is.
        /// </summary>
        static object Create(Type t, string name, Transform parent, bool inactive)
        {
            if (t == typeof(Sprite)) return new Sprite { name = name };
            if (t == typeof(AudioClip)) return new AudioClip { name = name };
            var go = Make(name, parent);
            go.SetActive(!inactive);
            if (t == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            if (t == typeof(TextMeshScript))
            {
                go.AddComponent<MeshRenderer>();
                var s = go.AddComponent<TextMeshScript>();
                s.myTextMesh = go.AddComponent<TextMesh>();
                return s;
            }
            return go.AddComponent(t == typeof(Collider2D) ? typeof(CircleCollider2D) : t);
        }

        /// <summary>
        /// Pools that no scene fills are made with a null template and size 0.
        /// </summary>
        static EZObjectPool Pool(string name, Transform parent, GameObject template, int size, bool grow = false)
        {
            var p = Make(name, parent).AddComponent<EZObjectPool>();
            p.template = template;
            p.poolSize = size;
            p.autoResize = grow;
            return p;
        }

        /// <summary>
        /// DeActiveSelf's time is set to life, 0.5 by default.
        /// </summary>
        static GameObject Particle(string name, float life = 0.5f)
        {
            var p = Runtime.Prefab(name);
            p.AddComponent<ParticleSystem>();
            p.AddComponent<DeActiveSelf>().time = life;
            return p;
        }

        /// <summary>
        /// A trigger of radius 0.15 tagged "bullet". Its tr and c point at the template's own
        /// TrailRenderer and CircleCollider2D, which Bullet switches on in MoveCoroutine and off in
        /// Reset.
        /// </summary>
        static GameObject BulletTemplate<T>(string name) where T : Bullet
        {
            var b = Collider(Runtime.Prefab(name), "bullet", 0.15f, true);
            var bullet = b.AddComponent<T>();
            bullet.tr = b.AddComponent<TrailRenderer>();
            bullet.c = b.GetComponent<CircleCollider2D>();
            return b;
        }

        /// <summary>
        /// Solid and tagged "enemy", so a bullet's trigger sends it OnTriggerEnter2D.
        /// </summary>
        static GameObject EnemyTemplate(string name)
        {
            var e = Collider(Runtime.Prefab(name), "enemy", 0.4f, false);
            var enemy = e.AddComponent<NormalEnemy>();
            enemy.body = Sprite("body", e.transform).gameObject;
            enemy.body.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            enemy.hpbar = Sprite("hpbar", Make("hp", e.transform).transform).gameObject;
            enemy.avoid = new Sprite { name = "red" };
            enemy.shoot = new Sprite { name = "blue" };
            // Six colours from i = 0 to 5. For example, i = 0 gives (0, 0.5, 1) and i = 5 gives
            // (1, 0.5, 0.25).
            enemy.myColor = Enumerable.Range(0, 6).Select(i => new Color(0.2f * i, 0.5f, 1f - 0.15f * i)).ToArray();
            return e;
        }

        static GameObject ItemTemplate(Enum.UPGRADE kind, Color color)
        {
            // The prefab is named from the enum value, for example "CHAIN_ITEM".
            var i = Collider(Runtime.Prefab(kind + "_ITEM"), "item", 0.35f, true);
            var item = i.AddComponent<Item>();
            item.itemName = kind;
            item.c = color;
            item.outline = Sprite("outline", i.transform, color).gameObject;
            return i;
        }

        /// <summary>
        /// The gun child sits Orbit / WORLD_SCALE above a root, and the root is returned. Each
        /// SubUnit's Start registers with transform.parent, which is that root.
        /// </summary>
        static Transform SubUnitTemplate<T>(string name, Color color) where T : SubUnit
        {
            var root = Runtime.Prefab(name);
            var gun = Make(name + "_UNIT", root.transform, new Vector3(0, Orbit / Value.WORLD_SCALE, 0));
            var unit = gun.AddComponent<T>();
            Sprite("sprite", gun.transform, color);
            unit.effect = Sprite("effect", gun.transform);
            return root.transform;
        }

        /// <summary>
        /// A trigger tagged "target". In the game scene, Bullet's OnTriggerEnter2D reads its Target
        /// component.
        /// </summary>
        static GameObject Target(Transform parent, Vector3 position)
        {
            var t = Collider(Make("target", parent, position), "target", 0.4f, true);
            t.AddComponent<Target>();
            return t;
        }

        // The first scene: the objects that live for the whole run, under one root.
        internal static void BuildFirst()
        {
            var root = Make("Lasting").transform;

            // With a null parent, Fill puts C_Sound's blank objects under C_Sound itself.
            var sound = Fill(Make("C_Sound", root).AddComponent<C_Sound>(), null);
            var data = Make("C_Data", root).AddComponent<C_Data>();
            // Each colour matches the item template of the same kind below.
            data.subUnits = new[]
            {
                SubUnitTemplate<ChainUnit>("CHAIN", new Color(1, 0.9f, 0.2f)),
                SubUnitTemplate<SplashUnit>("SPLASH", new Color(0.3f, 1, 0.3f)),
                SubUnitTemplate<GuideUnit>("GUIDE", new Color(1, 0.4f, 1)),
                SubUnitTemplate<KnockBackUnit>("NOCKBACK", new Color(1, 0.6f, 0.2f)),
            };
            Make("C_Scene", root).AddComponent<C_Scene>();
            Make("C_AD", root).AddComponent<C_AD>();
            Make("C_GPGS", root).AddComponent<C_GPGS>();
            // C_InApp and Percent_UltimateIAP share one object, because C_InApp finds the IAP
            // component through GetComponent on its own object.
            var inApp = Make("C_InApp", root, default, typeof(C_InApp), typeof(Percent_UltimateIAP));
            // The receipt server: a setting points it at this machine.
            var url = Environment.GetEnvironmentVariable("WHITEHOLE_RECEIPT_URL") ?? "http://localhost:5080/receipt";
            // The same address goes into both non-public fields by reflection.
            foreach (var name in new[] { "Url", "DevUrl" })
                typeof(Percent_UltimateIAP).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(inApp.GetComponent<Percent_UltimateIAP>(), url);

            var bullets = Make("BulletPools", root).AddComponent<BulletPools>();
            bullets.normalPool = Pool("normal", bullets.transform, BulletTemplate<NormalBullet>("NormalBullet"), 40);
            bullets.splashPool = Pool("splash", bullets.transform, BulletTemplate<SplashBullet>("SplashBullet"), 30);
            bullets.guidPool = Pool("guide", bullets.transform, BulletTemplate<GuideBullet>("GuideBullet"), 30);
            bullets.chainPool = Pool("chain", bullets.transform, BulletTemplate<ChainBullet>("ChainBullet"), 30);
            bullets.knockbackPool = Pool("knockback", bullets.transform, BulletTemplate<KnockBackBullet>("KnockBackBullet"), 30);
            // Any EZObjectPool field of BulletPools that is still null after the five above gets
            // an empty pool with no template.
            foreach (var f in typeof(BulletPools).GetFields().Where(f => f.FieldType == typeof(EZObjectPool) && f.GetValue(bullets) == null))
                f.SetValue(bullets, Pool(f.Name, bullets.transform, null, 0));

            var effects = Make("BulletParticlePools", root).AddComponent<BulletParticlePools>();
            // A trigger of radius 1.2 tagged "effect" that lives 0.3 seconds. Its ps is wired to
            // its own particle system.
            var splash = Collider(Particle("SplashEffect", 0.3f), "effect", 1.2f, true);
            splash.AddComponent<SplashEffect>().ps = splash.GetComponent<ParticleSystem>();
            effects.splashPools = Pool("splash", effects.transform, splash, 10, true);
            var chain = Runtime.Prefab("ChainEffect");
            chain.AddComponent<ChainEffect>();
            effects.chainPools = Pool("chain", effects.transform, chain, 10, true);
            // The blackHole and poison pools stay empty.
            effects.blackHolePools = Pool("blackHole", effects.transform, null, 0);
            effects.poisonPools = Pool("poison", effects.transform, null, 0);

            var enemies = Make("EnemyPool", root).AddComponent<EnemyPool>();
            // Two game pools built alike from "Enemy", 20 each and able to grow. The select scene
            // draws from its own "SelectEnemy" pool.
            enemies.enemyPool = new[] { Pool("enemy0", enemies.transform, EnemyTemplate("Enemy"), 20, true), Pool("enemy1", enemies.transform, EnemyTemplate("Enemy"), 20, true) };
            enemies.selectEnemyPool = new[] { Pool("selectEnemy", enemies.transform, EnemyTemplate("SelectEnemy"), 10, true) };
            // BreakSubUnit particles last 5 seconds.
            enemies.breakSubUnitPool = Pool("breakSubUnit", enemies.transform, Particle("BreakSubUnit", 5f), 5, true);

            var items = Make("ItemPool", root).AddComponent<ItemPool>();
            items.chain = Pool("chain", items.transform, ItemTemplate(Enum.UPGRADE.CHAIN, new Color(1, 0.9f, 0.2f)), 5);
            items.guide = Pool("guide", items.transform, ItemTemplate(Enum.UPGRADE.GUIDE, new Color(1, 0.4f, 1)), 5);
            items.knockback = Pool("knockback", items.transform, ItemTemplate(Enum.UPGRADE.NOCKBACK, new Color(1, 0.6f, 0.2f)), 5);
            items.splash = Pool("splash", items.transform, ItemTemplate(Enum.UPGRADE.SPLASH, new Color(0.3f, 1, 0.3f)), 5);

            var particles = Make("C_Particle", root).AddComponent<C_Particle>();
            particles.particlePools = new[] { Pool("particle", particles.transform, Particle("EnemyParticle"), 20, true) };
            particles.feverParticlePools = new[] { Pool("feverParticle", particles.transform, Particle("FeverParticle"), 20, true) };
            particles.itemParticlePool = Pool("itemParticle", particles.transform, Particle("ItemParticle"), 10, true);

            // Added after C_AD and C_GPGS, whose instances its Start uses before loading the
            // lobby.
            Make("C_Loading", root).AddComponent<C_Loading>();
        }

        static void BuildLobby()
        {
            var root = Make("Lobby").transform;
            var ui = Make("UI_Lobby", root).AddComponent<UI_Lobby>();
            // The three images are set before Fill, so Fill leaves them and fills only the stick's
            // other fields.
            var stick = Make("UI_LobbyJoyStick", root, new Vector3(0, -6, 0)).AddComponent<UI_LobbyJoyStick>();
            stick.start = Make("I_START", stick.transform).AddComponent<Image>();
            stick.facebook = Make("I_FACEBOOK", stick.transform).AddComponent<Image>();
            stick.setting = Make("I_SETTING", stick.transform).AddComponent<Image>();
            Fill(stick, null);
            ui.joystick = stick;
            ui.logo = Make("logo", root, default, typeof(Image));
            ui.logo_image = Make("logo_image", root, default, typeof(Image));
            // joystick, logo and logo_image are set above and kept by Fill. rateUs and exitPopup
            // start inactive.
            Fill(ui, root, "rateUs", "exitPopup");
            ui.touchToStart.text = "TOUCH TO START";
            // A zero scale keeps setting out of Show's panel list, which needs an x scale above
            // 0.01.
            ui.setting.transform.localScale = Vector3.zero;
            // These five objects are moved to one world point.
            foreach (var g in new[] { ui.hole, ui.holeBlack, ui.middleCircle, ui.units, ui.img_bg }) g.transform.position = new Vector3(0, 2.37f, 0);
        }

        static void BuildSelect()
        {
            var root = Make("Select").transform;
            Fill(Make("UI_Select", root).AddComponent<UI_Select>(), null);
            // C_Select stands where the select enemies come in; the hole's edge is their way out.
            var select = Make("C_Select", root, new Vector3(0, 4, 0)).AddComponent<C_Select>();
            // The hole is a trigger of radius 5 tagged "hole".
            Collider(Make("hole", root), "hole", 5f, true);

            // big_upgrade starts inactive. In the store, content is made before Fill so Fill's
            // objects go under it and bigImage starts inactive there; Store.Empty hides content
            // and everything under it.
            var upgrade = Runtime.Prefab("Upgrade");
            Fill(upgrade.AddComponent<Upgrade>(), null, "big_upgrade");
            var store = Runtime.Prefab("Store").AddComponent<Store>();
            store.content = Make("content", store.transform);
            Fill(store, store.content.transform, "bigImage");
            select.upgradeContent = upgrade.transform;
            select.storeContent = store.transform;
            select.content = Make("UpgradeList", root).transform;
            select.storeViewContent = Make("StoreList", root).transform;
            select.subUnitParent = Make("SubUnits", root).transform;
            select.target = Target(root, new Vector3(0, -4, 0)).transform;
            // Reads C_Data.instance from the first scene, so the lasting objects must exist before
            // the select scene is built.
            select.portraits = Sprites("portrait", C_Data.instance.upgrade.upgradeMaxValue);
            select.storePortraits = Sprites("storePortrait", C_Data.instance.store.storeMaxValue);

            // Stands at (0, 5.5), turned 180° about z, and starts inactive.
            var unit = Make("Select_Unit", root, new Vector3(0, 5.5f, 0));
            unit.transform.rotation = Quaternion.Euler(0, 0, 180);
            unit.AddComponent<Unit>().effect = Sprite("effect", unit.transform);
            unit.SetActive(false);
            select.unitObject = unit;
        }

        static void BuildGame()
        {
            var root = Make("Game").transform;
            // UI_Game first: its Start sets the positions the tutorial in C_Game's Start reads.
            var ui = Make("UI_Game", root).AddComponent<UI_Game>();
            var game = Make("C_Game", root).AddComponent<C_Game>();
            Make("C_Enemy", root).AddComponent<C_Enemy>();
            Make("C_Item", root).AddComponent<C_Item>();

            // The game hole is a trigger of radius 6.
            var hole = Collider(Make("hole", root), "hole", 6f, true);
            // The orbit trigger has radius Orbit + 0.4 = 5.8, so the unit placed at 5.4 lies
            // inside it.
            Collider(Make("orbit", root), "orbit", Orbit + 0.4f, true);
            game.target = Target(root, Vector3.zero).transform;
            game.centerObject = Make("centerObject", root);
            // Placed Orbit above centerObject, with a solid collider of radius 0.5 tagged "unit".
            var unit = Collider(Make("Unit", game.centerObject.transform, new Vector3(0, Orbit, 0)), "unit", 0.5f, false);
            game.unit = unit.AddComponent<Unit>();
            game.unit.effect = Sprite("effect", unit.transform);
            game.subUnitParent = Make("SubUnits", root).transform;
            // The camera sits at z = -10, and its CameraMoveScript follows the unit's transform.
            game.cam = Make("Main Camera", root, new Vector3(0, 0, -10));
            game.cam.AddComponent<CameraMoveScript>().unit = unit.transform;
            game.coins = Make("coins", root);
            // Twenty inactive coin objects, coin0 to coin19, under coins.
            for (int i = 0; i < 20; i++) Make("coin" + i, game.coins.transform).SetActive(false);
            game.coin = Make("coinIcon", root, new Vector3(2.5f, 9, 0)).transform;

            var stick = Make("UI_JoyStick", root, new Vector3(0, -8.97f, 0)).AddComponent<UI_JoyStick>();
            Fill(stick, null);

            ui.holeCollider = hole.GetComponent<CircleCollider2D>();
            // These fields are set before Fill, so Fill keeps them.
            ui.holeAni = Sprite("holeAni", root).gameObject;
            ui.holeAni.SetActive(false);
            ui.mark = Sprite("mark", root).gameObject;
            ui.mark.SetActive(false);
            ui.tutorialText = Make("tutorialText", root);
            ui.tutorialTextMesh = ui.tutorialText.AddComponent<TextMesh>();
            ui.tutorialText2 = Make("tutorialText2", root);
            ui.tutorialTextMesh2 = ui.tutorialText2.AddComponent<TextMesh>();
            ui.tutorialCircle = Make("tutorialCircle", root, default, typeof(ScalePyoing));
            ui.tutorialCircle2 = Make("tutorialCircle2", root, default, typeof(ScalePyoing));
            // The listed names start inactive. Everything Fill makes for UI_Game goes under the
            // scene root.
            Fill(ui, root, "gameOverPopup", "pausePopup", "creditPopup", "bombEffect", "gameOverEffect", "gameOverParticle1", "gameOverParticle2", "tutorialPopup", "tutorialLine", "tutorialLine2");
            // Switched off here because they were made above, and Fill's inactive list only
            // affects objects that Fill creates.
            foreach (var g in new[] { ui.tutorialCircle, ui.tutorialCircle2, ui.tutorialText, ui.tutorialText2 }) g.SetActive(false);
            ui.bombEffect.AddComponent<DeActiveSelf>().time = 0.5f;
            // The hp bar starts empty.
            ui.hpbar.fillAmount = 0;
            // Moved under gameOverPopup after Fill, so they hide with the popup, which starts
            // inactive. SetParent with false keeps their local positions.
            foreach (var g in new[] { ui.gameOverScore.gameObject, ui.gameOverBestScore.gameObject, ui.gameOverCoin.gameObject, ui.ShowAdButton, ui.adButtonText, ui.doubleText })
                g.transform.SetParent(ui.gameOverPopup.transform, false);
        }
    }
}
