/*
 * Drives a day-night cycle from the wall clock. The in-game hour comes from real UTC time elapsed
 * since a fixed reference, compressed so one 24-hour game day passes in DayLength real hours. A
 * startup hook subscribes LevelLoaded, which on each level load either runs InitScene or disables
 * the singleton. InitScene captures the scene's sun and moon lights, day and night fog and ambient
 * colours and a private skybox material, then builds the orb camera and sky objects. After that,
 * Update calls SetSceneTime every frame unless time is frozen; SetSceneTime rotates lights and
 * orbs, fades between day and night values and raises DayTime or NightTime when the day state
 * flips.
 */
using System.Text.RegularExpressions;
using System;
using System.Globalization;
using System.Linq;

using LoE.Shared;

using UnityEngine;

[StartupHookAttribute("ApplicationStart")]
public class DayNightController : MonoBehaviour {
    #region Variables
        private const float SUNDOWN_DUR = 0.5f;
        /// <summary>
        /// Shared by all instances; the static Time property adds it to Unity's frame time, and
        /// SetOffset writes it.
        /// </summary>
        private static double timeOffset;
        /// <summary>
        /// Real hours per full game day; CurTime and StretchTime both scale by it, so a zero value
        /// would break the clock.
        /// </summary>
        private float _dayLength = 7;        // the length of one day-night cycle in hours.
        
        /// <summary>
        /// When set, CurTime returns frozenTime and Update stops advancing the scene.
        /// </summary>
        private bool timeIsFrozen;
        float frozenTime;

        Light m_sunLight;
        Light m_moonLight;

        /// <summary>
        /// Each flag is set once per controller, by the first InitScene that finds that light;
        /// SetSceneTime only touches a light whose flag is set.
        /// </summary>
        bool m_bHasSun;
        bool m_bHasMoon;

        /// <summary>
        /// Intensity read when the light was first found; SetSceneTime scales it by the day blend.
        /// </summary>
        float m_fSunBrightness;
        float m_fMoonBrightness;

        /// <summary>
        /// Only x changes per frame, as the sun elevation; y holds the 270 base yaw plus any north
        /// heading from the map info.
        /// </summary>
        Vector3 m_v3SunEulerRot;
        Vector3 m_v3MoonEulerRot;
        
        /// <summary>
        /// Last day state reported; events fire only when IsDay differs from it. Starting true
        /// means a scene that opens at night raises NightTime on its first update.
        /// </summary>
        bool m_bDay = true;

        float m_fLastTime = 12;

        Color m_sunColor = new Color(1, 0.988f, 0.8f);
        /// <summary>
        /// Day fog and ambient come from RenderSettings, night values from the skybox material, all
        /// read in InitScene.
        /// </summary>
        Color m_FogColor = Color.gray;
        Color m_NightFogColor = Color.gray;
        Color _ambientColor = Color.gray, _nightAmbientColor = Color.gray;

        static DayNightController _instance = null;

        DateTime m_refDate;

        /// <summary>
        /// Camera transform created in CreateSkyObjects, and the root that holds the moon and star
        /// sprites.
        /// </summary>
        private Transform m_orbs, m_orbCamTrans;
    #endregion

    #region Properties
        public event System.Action DayTime;   // called when time is between 6 - 17.5 o'clock.
        public event System.Action NightTime; // called when time is between 17.5 - 6 o'clock.

        /// Retrieves the DayNightController Component singleton instance, or adds one to the scene if it doesn't exist.
        public static DayNightController Instance {
            // Lazily creates a GameObject carrying the component the first time it is read, so
            // callers get an instance even before any scene set-up.
            get {
                if(_instance == null) {
                    GameObject go = new GameObject("DayNightController");
                    _instance = go.AddComponent<DayNightController>();
                }
                return _instance;
            }
        }

        /// The length of one day/night cycle in hours.
        public float DayLength {
            get { return _dayLength; }
            set { _dayLength = value; }
        }

        /// <summary>
        /// Converts game hours to real hours: with a 7-hour day, 12 game hours take 12 / 24 * 7 =
        /// 3.5 real hours.
        /// </summary>
        public float StretchTime(float realTime) {
            return (realTime / 24f) * _dayLength;
        }

        /// Gets the current time of day for the current sky.
        public float CurTime {
            get {
                if(timeIsFrozen)
                    return frozenTime;

                // Real hours since m_refDate, wrapped into one cycle and scaled to 0–24. With a
                // 7-hour day, 3.5 hours into the cycle gives 3.5 / 7 * 24 = 12, noon.
                return ((float)((DateTime.UtcNow.Subtract(m_refDate).TotalHours % _dayLength) / _dayLength * 24.0));
            }
        }

        /// Gets the normalized time of day [0,1].
        public float NormalizedTime {
            get { return this.CurTime / 24f; }
        }

        public static double Time {
            get { return UnityEngine.Time.time + timeOffset; }
        }

        /// true if it is currently day
        public bool IsDay {
            // Reads CurTime, so while frozen it follows frozenTime; SetSceneTime uses it to decide
            // which event to raise.
            get { return CurTime > 6f && CurTime < 17.5f; }
        }

        /// true if it is currently light
        public bool IsLight {
            get { return CurTime > 6.4f && CurTime < 17.85f; }
        }

        /// <summary>
        /// Freezing stores the hour and applies it to the scene at once; a timeOfFreeze of -1 keeps
        /// the current hour. Unfreezing only clears the flag, and Update resumes from the live
        /// clock on the next frame.
        /// </summary>
        public void FreezeTime(bool freezeTime = true, float timeOfFreeze = -1) {
            timeIsFrozen = freezeTime;
            if(timeIsFrozen) {
                if(timeOfFreeze == -1)
                    frozenTime = CurTime;
                else
                    frozenTime = timeOfFreeze;
                SetSceneTime(frozenTime);
            }
        }

        public bool TimeIsFrozen {
            get { return timeIsFrozen; }
        }
    #endregion

    #region Functions
        ///<summary>Called at the begin of activation.</summary>
        public static void ApplicationStart() {
            // Registered once at startup, so every later level load reaches LevelLoaded.
            MonoBehaviours.onLevelWasLoaded += LevelLoaded;
        }

        ///<summary>Called after each game level is loaded.</summary>
        public static void LevelLoaded(int level) {
            // Menu and character scenes, and any scene without a skybox, get no cycle; disabling
            // the component stops Update from driving SetSceneTime.
            if(Application.loadedLevelName != "MainMenu"&& Application.loadedLevelName != "Characters" && RenderSettings.skybox != null)
            {
                Instance.InitScene();
            }
            else
            {
                Instance.enabled = false;
            }
        }

        /// Initializes the day-night controller for the current scene.
        public void InitScene() {
            // Lights are found by object name; a missing one leaves its flag unset.
            var sunObj = GameObject.Find("Sunlight");
            var moonObj = GameObject.Find("Moonlight");

            m_refDate = new DateTime(1988, 6, 18);

            m_FogColor = RenderSettings.fogColor;
            _ambientColor = RenderSettings.ambientLight;

            // Works on a copy of the scene's skybox material, so the SetColor and SetFloat calls
            // in SetSceneTime change only this copy.
            RenderSettings.skybox = new Material(RenderSettings.skybox);
            m_NightFogColor = RenderSettings.skybox.GetColor("_FogColor2");
            _nightAmbientColor = RenderSettings.skybox.GetColor("_Ambient2");

            if(sunObj != null) {
                m_sunLight = sunObj.GetComponent<Light>();
            }

            if(moonObj != null) {
                m_moonLight = moonObj.GetComponent<Light>();
            }

            // A second call for the same scene (GameManager's single-player set-up after the level's
            // own) keeps the brightness read the first time, before the sky cycle dimmed the light.
            if(m_sunLight != null && !m_bHasSun) {
                m_bHasSun = true;
                m_fSunBrightness = m_sunLight.intensity;
                m_sunColor = m_sunLight.color;
                // Yaw 270 is the base heading; LoadMapInfo may add the map's north angle to it.
                m_v3SunEulerRot = new Vector3(0, 270, 1);
            }

            if(m_moonLight != null && !m_bHasMoon) {
                m_bHasMoon = true;
                m_fMoonBrightness = m_moonLight.intensity;
                m_v3MoonEulerRot = new Vector3(0, 270, 1);
            }

            // Sky objects and map heading are set up before the first SetSceneTime so the orbs
            // turn together with the lights.
            CreateSkyObjects();
            SetSceneTime(CurTime);
        }

        public void SetSceneTime(float hour) {
            // Maps the hour to sun elevation: 6 gives 0, 12 gives 90, 18 gives 180 and midnight
            // gives -90.
            float rot = ((hour / 24f) * 360f) - 90f;

            const float blendInDur = 0.5f;
            float blend = 1f;

            // Distance inside the 6–18 window from its nearer edge, negative outside it. Blend is
            // 1 in full day, ramps over the half hour after 6 and before 18, and is 0 at night:
            // hour 6.25 gives 0.25 / 0.5 = 0.5, hour 20 gives -2 and so 0.
            var tillNewDay = Mathf.Min(hour - 6.0f, 18.0f - hour);  
            if(tillNewDay >= 0f && tillNewDay <= blendInDur)
                blend = tillNewDay / blendInDur;
            else if(tillNewDay < 0f)
                blend = 0f;

            // Set even without a sun light, because the orbs read this angle below.
            m_v3SunEulerRot.x = rot;
            // Skybox, fog and ambient are updated only when a sun light exists.
            if(m_bHasSun) {
                m_sunLight.transform.rotation = Quaternion.Euler(m_v3SunEulerRot);

                // Full day keeps the captured colour; at blend 0 the colour is halfway to red.
                m_sunLight.color = Color.Lerp(m_sunColor, Color.red, 0.5f - (0.5f * blend));
                m_sunLight.intensity = (m_fSunBrightness * blend);

                if(blend > 0f) {
                    // The tint moves from grey toward red as blend falls to 0.5, where both
                    // branches give the same even grey-red mix, then returns to grey as blend
                    // nears 0.
                    if(blend > 0.5f)
                        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(Color.grey, Color.red, 1f - blend));
                    else
                        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(Color.red, Color.gray, 1f - blend));
                    // _Blend is the inverse of blend: 0 in full day, rising to 1 at night.
                    RenderSettings.skybox.SetFloat("_Blend", 1f - blend);
                    RenderSettings.fogColor = Color.Lerp(m_NightFogColor, m_FogColor, blend);
                    RenderSettings.ambientLight = Color.Lerp(_nightAmbientColor, _ambientColor, blend);
                } else {
                    RenderSettings.skybox.SetColor("_Tint", Color.gray);
                    RenderSettings.skybox.SetFloat("_Blend", 1f);
                    RenderSettings.fogColor = m_NightFogColor;
                    RenderSettings.ambientLight = _nightAmbientColor;
                }
            }

            if(m_bHasMoon) {
                // The moon sits opposite the sun and fades in as the sun fades out.
                m_v3MoonEulerRot.x = rot + 180;
                m_moonLight.transform.rotation = Quaternion.Euler(m_v3MoonEulerRot);
                m_moonLight.intensity = (m_fMoonBrightness * (1f - blend));
            }
            if(m_orbs!=null)
            {
                // Keeps the orbs' yaw, which carries the map heading, and tilts them by the sun
                // angle.
                m_orbs.rotation = Quaternion.Euler(new Vector3(0, m_orbs.rotation.eulerAngles.y, m_v3SunEulerRot.x));
            }
            m_fLastTime = hour;

            // Events fire only on a change of IsDay, which reads CurTime rather than the hour
            // argument.
            if(!IsDay && m_bDay) {
                m_bDay = false;
                if(NightTime!=null) NightTime();
            } else if(IsDay && !m_bDay) {
                m_bDay = true;
                if(DayTime!=null) DayTime();
            }
        }

        void Update() 
        {
            if (!TimeIsFrozen)
            {
                SetSceneTime(CurTime);
            }
        }

        /// <summary>
        /// Unity calls this on scripts attached to a camera, here the orb camera from
        /// CreateSkyObjects; copying the main camera's rotation makes the distant orbs appear in
        /// the direction the player looks.
        /// </summary>
        void OnPreRender() 
        {
            var cam = Camera.main;
            if (cam == null)
                return;

            m_orbCamTrans.rotation = cam.transform.rotation;
        }

        void CreateSkyObjects() {
            // The orb camera is added to this object so OnPreRender runs for it.
            var orbCam = gameObject.AddComponent<Camera>();
            // Placed far below the scene, rendering only the Orbs layer, with depth -2 so it draws
            // before cameras of higher depth.
            orbCam.transform.position = new Vector3(0, -5000, 0);
            orbCam.renderingPath = RenderingPath.VertexLit;
            orbCam.cullingMask = (1 << LayerMask.NameToLayer("Orbs"));
            orbCam.depth = -2;

            m_orbCamTrans = orbCam.transform;

            m_orbs = new GameObject("Orbs").transform;
            m_orbs.transform.position = m_orbCamTrans.position;

            // Without either light no sprites or map heading are loaded, though the camera and
            // root remain.
            if(!m_bHasSun && !m_bHasMoon)
                return;

            var moon = Instantiate(UEx.Resources.Load<GameObject>("Sprites/Moon")) as GameObject;
            moon.transform.parent = m_orbs;
            // The moon sits 7 units along the root's -x axis, so rotating the root swings it
            // across the sky.
            moon.transform.localPosition = new Vector3(-7f, 0, 0);
            moon.name = "MoonObject";

            var star = Instantiate(UEx.Resources.Load("Sprites/star cloud")) as GameObject;
            if(star != null) {
                star.transform.parent = m_orbs;
                star.transform.localPosition = Vector3.zero;
            }

            LoadMapInfo();
        }

        /// <summary>
        /// Builds a textured box around the orbs from six 1024-pixel face textures packed into one
        /// 4096 atlas.
        /// </summary>
        private void CreateSkyBox() {
            var skyboxGO = new GameObject("SkyboxInner");
            skyboxGO.transform.position = m_orbs.transform.position;
            skyboxGO.layer = LayerMask.NameToLayer("Orbs");

            var verts = new Vector3[] {
                new Vector3(-1, -1, -1),
                new Vector3(-1, -1, 1),
                new Vector3(1, -1, 1),
                new Vector3(1, -1, -1),

                new Vector3(-1, 1, -1),
                new Vector3(-1, 1, 1),
                new Vector3(1, 1, 1),
                new Vector3(1, 1, -1),

                new Vector3(-1, -1, -1),
                new Vector3(-1, 1, -1),
                new Vector3(1, 1, -1),
                new Vector3(1, -1, -1),

                new Vector3(-1, 1, -1),
                new Vector3(-1, -1, -1)
            };

            var mesh = new Mesh();
            mesh.vertices = verts;
            // Twelve triangles, two per face, over fourteen vertices; vertices 8–13 repeat corners
            // so side faces can take their own UVs.
            mesh.triangles = new int[] {
                0, 1, 2,
                0, 2, 3,

                1, 6, 2,
                1, 5, 6,

                2, 6, 10,
                2, 10, 11,
                
                10, 12, 11,
                11, 12, 13,

                8, 9, 5,
                8, 5, 1,

                4, 7, 5,
                5, 7, 6
            };
            
            // Cell coordinates on a 4-by-4 grid; after the division by 4 below, cell (1,0)–(2,1),
            // the bottom tile, spans 0.25–0.5.
            var uvs = new Vector2[]{
                 new Vector2(1,0),
                 new Vector2(1,1),
                 new Vector2(2,1),
                 new Vector2(2,0),
                 new Vector2(1,3),
                 new Vector2(1,2),
                 new Vector2(2,2),
                 new Vector2(2,3),
                 new Vector2(0,1),
                 new Vector2(0,2),
                 new Vector2(3,2),
                 new Vector2(3,1),
                 new Vector2(4,2),
                 new Vector2(4,1)
            };

            // Vector2 is a struct, so the lambda scales its own copy and returns it.
            mesh.uv = uvs.ToList().Select(v => { v.x /= 4f; v.y /= 4f; return v; }).ToArray();

            //setup combined skybox texture
            var skyboxTexture = new Texture2D(4096, 4096);
            // Cleared to transparent so cells with no face stay invisible under the
            // Unlit/Transparent shader.
            var col = new Color[(4096 * 4096)];
            for(int i = 0; i < col.Length; i++)
                col[i] = Color.clear;
            skyboxTexture.SetPixels(col);

            var bottom_Texture = (UEx.Resources.Load("Skybox/bottom")) as Texture2D;
            var north_Texture = (UEx.Resources.Load("Skybox/north")) as Texture2D;
            var east_Texture = (UEx.Resources.Load("Skybox/east")) as Texture2D;
            var south_Texture = (UEx.Resources.Load("Skybox/south")) as Texture2D;
            var west_Texture = (UEx.Resources.Load("Skybox/west")) as Texture2D;
            var top_Texture = (UEx.Resources.Load("Skybox/top")) as Texture2D;

            // Each face fills one 1024-square cell in a cross layout: top above north, west left
            // of it, east and south to its right, bottom below. Each source must be exactly 1024
            // by 1024 and readable.
            skyboxTexture.SetPixels(1024, 2048, 1024, 1024, top_Texture.GetPixels());
            skyboxTexture.SetPixels(1024, 1024, 1024, 1024, north_Texture.GetPixels());
            skyboxTexture.SetPixels(0, 1024, 1024, 1024, west_Texture.GetPixels());
            skyboxTexture.SetPixels(1024, 0, 1024, 1024, bottom_Texture.GetPixels());
            skyboxTexture.SetPixels(2048, 1024, 1024, 1024, east_Texture.GetPixels());
            skyboxTexture.SetPixels(3072, 1024, 1024, 1024, south_Texture.GetPixels());
            skyboxTexture.Apply();

            var skyboxMaterial = new Material(Shader.Find("Unlit/Transparent"));
            skyboxMaterial.mainTexture = skyboxTexture;
            skyboxGO.AddComponent<MeshFilter>().mesh = mesh;
            skyboxGO.AddComponent<MeshRenderer>().material = skyboxMaterial;
        }

        void LoadMapInfo()
        {
            TextAsset infoText = UEx.Resources.LoadMapInfo<TextAsset>();

            if (infoText == null)
            {
                return;
            }
            // Captures the text between "north:" and the next semicolon, across line breaks.
            Match northVector = Regex.Match(infoText.text, @"(?<=north:)[\s\S]+?(?=;)");

            if (northVector.Success)
            {

                string[] components = northVector.Value.Split(',');
                // Only an x,y pair is used; the invariant culture makes the decimal mark a dot,
                // and a malformed number throws.
                if (components.Length == 2)
                {
                    Vector2 translation = new Vector2(float.Parse(components[0], CultureInfo.InvariantCulture), float.Parse(components[1], CultureInfo.InvariantCulture));

                    // Atan2(x, y) is the angle from +y toward +x: "1,0" gives 90 degrees, "0,1"
                    // gives 0. The same yaw turns the orbs and both lights.
                    m_orbs.Rotate(Vector3.up, Mathf.Atan2(translation.x, translation.y) * Mathf.Rad2Deg);
                    m_v3SunEulerRot.y += Mathf.Atan2(translation.x, translation.y)  * Mathf.Rad2Deg;
                    m_v3MoonEulerRot.y = m_v3SunEulerRot.y;
                    
                }
            };
        }

        public void RegisterTimeCommand()
        {
            // Takes exactly one argument: "auto" resumes the live clock, "?" reports the hour, and
            // a number from 0 to 24 freezes the scene at that hour. Success returns an empty
            // string.
            CommandHandler.Register("/time", true, new CommandHandler.Command((CommandProcessor cmd) =>
            {
                if (cmd.Length != 1)
                {
                    return @"syntax: " + cmd.command + @" <hour>/auto/?";
                }

                var controller = Instance;

                if (controller == null)
                {
                    return "Daytime controller not found!";
                }

                if (cmd.args[0] == "auto")
                {
                    controller.FreezeTime(false);
                    return String.Empty;
                }
                if (cmd.args[0] == @"?")
                {
                    return Instance.CurTime.ToString();
                }
                    
                float time;
                if (!cmd.Process(out time) || time < 0 || time > 24)
                {
                    return "Hour must be a number between 0 and 24.";
                }
                controller.FreezeTime(true, time);

                return String.Empty;
            }));
        }

        /// <summary>
        /// Writes the static offset, so Time changes for every instance.
        /// </summary>
        internal void SetOffset(double offset) {
            timeOffset = offset;
        }
    #endregion
}
