/*
 * Builds, before the game starts, the objects the scripts expect the scene to hold. It first
 * registers prefab templates for every version folder and the New Year water flow. It then creates
 * the UIPanelManager root and the GameManager root, with a camera, manager children and service
 * components, and returns that root. Templates are Engine assets carrying only the script the game
 * looks up. GameControl's prefab fields are filled in directly.
 */
using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the game's Unity scene and prefabs hold that no script makes itself: the root
    /// GameManager object with its services and children, the UIPanelManager root, and the prefab
    /// table of templates whose scripts are never fetched by GetComponent. Everything else the
    /// scripts load is a blank placeholder.
    /// </summary>
    public static class Scene
    {
        public static GameObject Build()
        {
            // Registers one full prefab set for each name in GameData.VersionNameAy, under that
            // version's GameUI folder.
            foreach (string lVersion in GameData.VersionNameAy) { Prefabs("1.Prefabs/GameUI/" + lVersion + "/"); }
            Engine.Prefab("1.Prefabs/Scenes/Obj/NewYear/WaterFlow", WaterFlow());

            // This is a separate root, not under GameManager. GameHost finds it by this exact
            // name.
            new GameObject("UIPanelManager");
            GameObject lRoot = new GameObject("GameManager");
            GameObject lCamera = Child(lRoot, "MainCamera");
            // The tag lets a lookup by the MainCamera tag find this camera.
            lCamera.tag = "MainCamera";
            lCamera.AddComponent<Camera>();
            Child(lRoot, "ShowScoreMag").AddComponent<ShowScoreMag>();
            Child(lRoot, "AudioMag").AddComponent<AudioMag>();
            Child(lRoot, "ScenesMag").AddComponent<ScenesMag>();
            lRoot.AddComponent<SocialManager>();
            lRoot.AddComponent<AdFacade>();
            lRoot.AddComponent<CGFacebook>();
            lRoot.AddComponent<EtceteraFacade>();
            lRoot.AddComponent<UIManager>();
            lRoot.AddComponent<StoreFacade>();
            // GameManager is attached last, so every service component and child is already on the
            // root when it is added.
            lRoot.AddComponent<GameManager>();
            return lRoot;
        }

        private static GameObject Child(GameObject pParent, string pName)
        {
            GameObject lObj = new GameObject(pName);
            lObj.transform.parent = pParent.transform;
            return lObj;
        }

        private static GameObject Template(string pName, Type pScript)
        {
            GameObject lObj = Engine.Asset(pName, true);
            // A null pScript leaves the template bare.
            if (pScript != null) { lObj.AddComponent(pScript); }
            return lObj;
        }

        private static GameObject[] Templates(string pName, int pCount)
        {
            GameObject[] lAy = new GameObject[pCount];
            // Numbering starts at 1, so Templates("Monster", 4) gives Monster1 to Monster4.
            for (int i = 0; i < pCount; i++) { lAy[i] = Template(pName + (i + 1), null); }
            return lAy;
        }

        private static void Prefabs(string pFolder)
        {
            Engine.Prefab(pFolder + "SelStage", Template("SelStage", typeof(SelStage)));
            Engine.Prefab(pFolder + "Store", Template("Store", typeof(GameStore)));
            Engine.Prefab(pFolder + "StagePause", Template("StagePause", typeof(Pause)));
            // Five rules templates are made, StageRules_0 to StageRules_4, each with a Rules
            // script.
            for (int i = 0; i < 5; i++) { Engine.Prefab(pFolder + "StageRules_" + i, Template("StageRules_" + i, typeof(Rules))); }

            GameObject lPlay = Template("StagePlay", null);
            GameObject lControlObj = Template("GameControl", typeof(GameControl));
            // GameControl lives as a child of the StagePlay template. StagePlay is registered only
            // after GameControl's fields are set below.
            lControlObj.transform.parent = lPlay.transform;
            GameControl lControl = lControlObj.GetComponent<GameControl>();
            // None of these templates gets a script. GameControl only holds them in its fields.
            lControl.FortPrefab = Template("Fort", null);
            lControl.ShieldPrefab = Template("Shield", null);
            lControl.LinePrefab = Template("Line", null);
            lControl.RockPrefab = Template("Rock", null);
            lControl.HeroBtnPrefab = Template("HeroBtn", null);
            lControl.DragonBtnPrefab = Template("DragonBtn", null);
            lControl.WallsPrefab = Walls();
            // The two title templates come in this order: Title, then Title2.
            lControl.TitlePrefabAy = new[] { Template("Title", null), Template("Title2", null) };
            lControl.BoosPrefabAy = Templates("Boss", 5);
            lControl.MonsterPrefabAy = Templates("Monster", 4);
            lControl.FlyMonsterPrefabAy = Templates("FlyMonster", 5);
            lControl.SCropPrefabAy = Templates("SCrop", 6);
            lControl.MCropPrefabAy = Templates("MCrop", 6);
            Engine.Prefab(pFolder + "StagePlay", lPlay);
        }

        private static GameObject Walls()
        {
            GameObject lWalls = Template("Walls", typeof(Wall));
            foreach (string lName in new[] { "Bottom", "Left", "Right" })
            {
                // Each side gets the Wall tag and a BoxCollider. GameHost's hit command needs a
                // collider and matches by name or tag, so "hit Rock Wall" can reach a side.
                GameObject lSide = Engine.Asset(lName, false);
                lSide.tag = "Wall";
                lSide.AddComponent<BoxCollider>();
                lSide.transform.parent = lWalls.transform;
            }
            return lWalls;
        }

        private static GameObject WaterFlow()
        {
            GameObject lFlow = Template("WaterFlow", null);
            GameObject lStream = Template("CNY_flow", typeof(NewYearFlow));
            lStream.transform.parent = lFlow.transform;
            // The clip has no curves, only an event at 2 s, so its length is 2. Once played, it
            // calls FlowEnd on CNY_flow two seconds later.
            AnimationClip lClip = new AnimationClip();
            AnimationEvent lEnd = new AnimationEvent();
            lEnd.functionName = "FlowEnd";
            lEnd.time = 2f;
            lClip.AddEvent(lEnd);
            lStream.AddComponent<Animation>().AddClip(lClip, "CNY_flow");
            return lFlow;
        }
    }
}
