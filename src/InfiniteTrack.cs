/*
 * Builds an endless, randomly curving road from a Curvy spline, places pooled diamonds and
 * numbered obstacles along it in time with a song's note list, and runs the play loop of pause,
 * resume, reset, finish and endless replay at rising speed. SetNoteData and SetRoadModelById feed
 * StartGamePlay, whose IESetup lays out control points and one mesh generator per section.
 * GenerateObstacle and RePositionObstacle then turn note times into track distances, precompute
 * every placement and lay out the first batch; each passed obstacle, reported by BallLastScan,
 * places one more. FinishGame schedules either the first-play handoff or an endless loop that
 * rebuilds the course through ResetGamePlay. Update pulses road, obstacle, diamond and ball colors
 * between two theme colors once setup has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evvezo.Data;
using Evvezo.Utils;
using DG.Tweening;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using FluffyUnderware.Curvy.Shapes;
using FluffyUnderware.DevTools;
using FluffyUnderware.DevTools.Extensions;
using FluffyUnderware.DevTools.MeshTools;
using FluffyUnderware.DevTools.PhxMath;
using JetBrains.Annotations;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Precomputed placement for one diamond or obstacle: a point sampled on the spline, the spline's
/// orientation there, and the side flag produced by the alternating toggle in InitListPosition.
/// </summary>
[Serializable]
public struct CustomeObjTrans
{
    public bool isRightSide;
    public Vector3 position;
    public Quaternion quaternion;
}
public class InfiniteTrack : MonoBehaviour
{
    public CurvySpline TrackSpline;
    public CurvyController Controller;
    public BallController ballController;

    public float CurvationX = 10;
    public float CurvationY = 10;
    public float CurvationZ = 10;
    [Positive] public float CPStepSize = 20;
    [Positive] public int HeadCP = 3;
    [Positive] public int TailCP = 2;
    public int Sections = 6;
    [SerializeField] private Material[] roadMaterials;
    public float colorSpeed = 2;

    [Min(1, "", "")] [HideInInspector] public int SectionCPCount = 2;
    [SerializeField] private GameObject obstaclePref;
    [SerializeField] private GameObject diamondPref;

    [SerializeField] private GameObject obstacleWorldCupPref;
    private GameObject obstacleCurrentPref;
    public Transform obstaclesHolder;
    public Material[] mats;

    public Material[] diamondColiFxMaterial;
    public Material[] explosionFxMaterial;

    public Material[] skyboxs;

    private float _volume = 1f;
    [HideInInspector] public AudioClip _currentSong;
    public CanvasGroup fadeLayer;

    private Material RoadMaterial;

    /// <summary>
    /// Stopwatches around spline rebuilds and generator refreshes; they only take timings.
    /// </summary>
    private TimeMeasure timeSpline = new TimeMeasure(30);
    private TimeMeasure timeCG = new TimeMeasure();

    private Color targetColor = new Color(0.70f, 0.0f, 1.0f, 1f);
    private Color fromColor = new Color(0.70f, 0.0f, 1.0f, 1f);

    private Color targetDiamondColor = new Color(0.70f, 0.0f, 1.0f, 1f);
    private Color fromDiamondColor = new Color(0.70f, 0.0f, 1.0f, 1f);

    private Color[] colorOption1 =
    {
        new Color(0.5568628f, 1f, 0.0000f, 1f),
        new Color(0.2f, 0.6039216f, 1f, 1f),
    };
    private Color[] colorOption2 =
    {
        new Color(0.0000f, 0.8745098f, 1f, 1f),
        new Color( 1f, 0.1254902f, 0.5764706f, 1f),
    };
    private Color[] colorOption3 =
    {
        new Color(1.0000f, 0.22745098f, 0.0000f, 1f),
        new Color(0.94509804f, 1.0000f, 0.0000f, 1f),
    };
    private Color[] colorOption4 =
    {
        new Color( 0.0000f, 1f, 0.70980394f, 1f),
        new Color(1f, 0.31764707f, 0.31764707f, 1f),
    };
    private Color[] colorOption5 =
    {
        new Color(0.57254905f, 0.0000f, 1f, 1f),
        new Color(0.9843137f, 1.0000f, 0.0000f, 1f),
    };
    private Color[] colorOption6 =
    {
        new Color(0.0000f, 0.8745098f, 1f, 1f),
        new Color(1f, 0.1254902f, 0.5764706f, 1f),
    };
    /// <summary>
    /// Filled in Awake with six two-color pairs and indexed by theme id, so valid theme ids are 0
    /// to 5. Each pair is the pulse's start and end road color.
    /// </summary>
    private List<Color[]> changeColor = new List<Color[]>(6);

    private Color[] colorDiamondOption1 =
    {
        new Color(0.2f, 0.6039216f, 1f, 1f),
        new Color(0.5568628f, 1f, 0.0000f, 1f),
    };
    private Color[] colorDiamondOption2 =
    {
        new Color( 1f, 0.1254902f, 0.5764706f, 1f),
        new Color(0.0000f, 0.8745098f, 1f, 1f),
    };
    private Color[] colorDiamondOption3 =
    {
        new Color(0.94509804f, 1.0000f, 0.0000f, 1f),
        new Color(1.0000f, 0.22745098f, 0.0000f, 1f),
    };
    private Color[] colorDiamondOption4 =
    {
        new Color(1f, 0.31764707f, 0.31764707f, 1f),
        new Color( 0.0000f, 1f, 0.70980394f, 1f),
    };
    private Color[] colorDiamondOption5 =
    {
        new Color(0.9843137f, 1.0000f, 0.0000f, 1f),
        new Color(0.57254905f, 0.0000f, 1f, 1f),
    };
    private Color[] colorDiamondOption6 =
    {
        new Color(1f, 0.1254902f, 0.5764706f, 1f),
        new Color(0.0000f, 0.8745098f, 1f, 1f),
    };
    /// <summary>
    /// Diamond pairs are indexed by theme id like changeColor; each one holds the same two colors
    /// as the matching road pair in reverse order, so diamonds pulse against the road.
    /// </summary>
    private List<Color[]> changeDiamondColor = new List<Color[]>(6);

    private Color currentColor = new Color(0.40f, 0.0f, 0.70f, 1f);
    private Color currentDiamondColor = new Color(0.40f, 0.0f, 0.70f, 1f);
    private string currentSong = string.Empty;

    /// <summary>
    /// 0 before setup, 1 while IESetup builds the track, 2 once the track and generators are ready;
    /// Update does nothing below 2.
    /// </summary>
    public int mInitState = 0;
    private float pitchRate = 1;
    private bool mUpdateSpline = false;
    /// <summary>
    /// Only written in IESetup and advanceTrack here.
    /// </summary>
    private int mUpdateIn = 0;
    private CurvyGenerator[] mGenerators;
    /// <summary>
    /// Round-robin index into mGenerators for the next section to rebuild in advanceSections; it
    /// wraps back to 0 at Sections.
    /// </summary>
    private int mCurrentGen = 0;
    /// <summary>
    /// V texture coordinate at the end of the last rebuilt section, carried into the next section's
    /// UV offset so the road texture runs on without a seam.
    /// </summary>
    private float lastSectionEndV = 0;
    private Vector3 mDir;
    private List<NoteData> dataNote;
    private float _obstacleDisRate = 0.25f;
    /// <summary>
    /// Number of note entries InitObstacleDefaul scans when laying out the first batch; it indexes
    /// dataNote directly, so it expects at least this many notes.
    /// </summary>
    private readonly int DEFAULOBSTACLE = 10;
    private ObtasclePool obtasclePool = new ObtasclePool();
    private ObtasclePool diamondPool = new ObtasclePool();
    private Renderer[] ballRender;
    private int colorIndex;
    private float curLerp;
    private int generatorCount;
    private float controllerSpeed;
    private float obstacleDis;
    private bool isWait;
    private float pingpongValue;
    private int totalCP;
    private AudioSource curAudioSr;
    private int currentRoadId;
    private int endlessModeCount;
    [SerializeField] private Text endlessModeTitle;
    [SerializeField] private Animator endlessModeAnimator;
    [SerializeField] private LevelUpLayerCtrl levelUpLayerCtrl;

    private Vector3 leftDiamondPos = new Vector3(-2.3f, 2.5f, 0);
    private Vector3 rightDiamondPos = new Vector3(2.3f, 2.5f, 0);

    private Vector3 leftObstasclePos = new Vector3(-4.85f, 3.26f, 0);
    private Vector3 rightObstasclePos = new Vector3(4.85f, 3.26f, 0);

    private Vector3 leftObstascleSoccerPos = new Vector3(-3.2f, 3.45f, 0);
    private Vector3 rightObstascleSoccerPos = new Vector3(3.2f, 3.45f, 0);

    List<CustomeObjTrans> listDiamondPos = new List<CustomeObjTrans>();
    List<CustomeObjTrans> listObstasclePos = new List<CustomeObjTrans>();

    /// <summary>
    /// Index of the next entry in listDiamondPos and listObstasclePos to place; also the 0-based
    /// number printed on each obstacle.
    /// </summary>
    int currentObstascle = 0;
    /// <summary>
    /// Time of the last accepted note in InitObstacleDefaul; reset to 0 in InitStartGame so its
    /// filter accepts the same notes InitListPosition did.
    /// </summary>
    private float lastAppearTime;

    private Vector3 LeftObstascleCurrentPos;
    private Vector3 RightObstascleCurrentPos;
    /// <summary>
    /// Controller speed after the song's velocity is applied in IESetup, before any pitch or
    /// endless-mode scaling; note distances are laid out with it.
    /// </summary>
    float speedDefault;
    bool isLeft = false;
    public int ThemeIdCurrent = 0;
    private int timeDelayEndlessMode;

    private Tween finishTweener = null;
    private Tween endlessModeTweener = null;

    private void Awake()
    {
        changeColor.Add(colorOption1);
        changeColor.Add(colorOption2);
        changeColor.Add(colorOption3);
        changeColor.Add(colorOption4);
        changeColor.Add(colorOption5);
        changeColor.Add(colorOption6);

        changeDiamondColor.Add(colorDiamondOption1);
        changeDiamondColor.Add(colorDiamondOption2);
        changeDiamondColor.Add(colorDiamondOption3);
        changeDiamondColor.Add(colorDiamondOption4);
        changeDiamondColor.Add(colorDiamondOption5);
        changeDiamondColor.Add(colorDiamondOption6);
    }

    /// <summary>
    /// Runs as a coroutine so event subscriptions wait until the spline reports it is initialized;
    /// colors and skybox are set at once from the selected song's theme.
    /// </summary>
    IEnumerator Start()
    {
        SetUpColorMaterial();
        SetUpSkybox();

        while (!TrackSpline.IsInitialized)
        {
            yield return null;
        }

        // Toggles isWait every half color period, so Update's color pulse runs for one half period
        // and holds for the next.
        InvokeRepeating("SetIsWait", colorSpeed / 2, colorSpeed / 2);

        BallLastScan.Instance.OnPassObstacle += OnPassObstacle;

        //Level system
        PlayerDataService.Instance.onLevelChange += ShowLevelUp;
    }

    private void OnDestroy()
    {
        BallLastScan.Instance.OnPassObstacle -= OnPassObstacle;
        //Level system
        PlayerDataService.Instance.onLevelChange -= ShowLevelUp;
    }

    /// <summary>
    /// Takes the song's theme id to pick the road and diamond color pairs; theme 5 keeps them but
    /// Update then skips every color change.
    /// </summary>
    private void SetUpColorMaterial()
    {
        int songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        int themeId = ConfigManager.Instance.configSongData.GetSongDataById(songId).themeId;
        ThemeIdCurrent = themeId;
            fromColor = changeColor[themeId][0];
            targetColor = changeColor[themeId][1];

            fromDiamondColor = changeDiamondColor[themeId][0];
            targetDiamondColor = changeDiamondColor[themeId][1];


            if (StaminaView.instance != null)
            {
                StaminaView.instance.ChangeColor(currentDiamondColor);
            }
    }
    private void SetUpSkybox()
    {
        int songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        int themeId = ConfigManager.Instance.configSongData.GetSongDataById(songId).themeId;

        // An out-of-range theme id logs an error and falls back to the first skybox rather than
        // indexing past the array.
        if (themeId >= skyboxs.Length)
        {
            Debug.LogError("NOT FIND SKYBOX WITH INDEX [" + themeId + "]");
            RenderSettings.skybox = skyboxs[0];
        }
        else
        {
            RenderSettings.skybox = skyboxs[themeId];
        }
    }
    /// <summary>
    /// Entry point for building obstacles at game start. The obstacle gap is scaled by the song's
    /// velocity, e.g. the default 14 with velocity 1.5 gives 21 distance units between a diamond
    /// and its obstacle. The start distance is TimeInitGame seconds of travel at controllerSpeed
    /// beyond the controller's initial position, so notes land where the ball will be after the
    /// intro delay. The pitchRate parameter hides the field, hence this.pitchRate.
    /// </summary>
    public void GenerateObstacle(float value = .5f, float _obstacleDis = 14f, float pitchRate = 1)
    {
        MainGameManager.Instance.mainGameConfigs.MinSyncNote = value;

        int songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        ConfigSongItem songItem = ConfigManager.Instance.configSongData.GetSongDataById(songId);
        _obstacleDis *= songItem.velocity;
        obstacleDis = _obstacleDis;

        var defaultDistance = MainGameManager.Instance.mainGameConfigs.TimeInitGame * controllerSpeed;
        float disInit = defaultDistance + Controller.InitialPosition;
        float posX = 0.0f;
        int score = GamePlayDataCtrl.Instance.score;
        isLeft = false;

        listObstasclePos.Clear();
        InitListPosition(isLeft, posX, disInit);

        obtasclePool.Clear();
        diamondPool.Clear();
        SwitchMapWorldCup(songId);
        this.pitchRate = pitchRate;

        InitStartGame();
    }

    /// <summary>
    /// Reset counterpart of GenerateObstacle: it clears both position lists, recomputes them from
    /// the same note data and relays out the first batch.
    /// </summary>
    private void RePositionObstacle(float value = .5f, float _obstacleDis = 14f)
    {
        // Pools are told in SwitchMapWorldCup to create their objects under obstaclesHolder, so
        // this removes every object from earlier rounds before new pools are filled.
        foreach (Transform transform in obstaclesHolder)
        {
            Destroy(transform.gameObject);
        }

        int songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        ConfigSongItem songItem = ConfigManager.Instance.configSongData.GetSongDataById(songId);

        _obstacleDis *= songItem.velocity;
        obstacleDis = _obstacleDis;


        var defaultDistance = MainGameManager.Instance.mainGameConfigs.TimeInitGame * controllerSpeed;
        float disInit = defaultDistance + Controller.InitialPosition;
        float posX = 0.0f;
        int score = GamePlayDataCtrl.Instance.score;

        isLeft = false;

        listDiamondPos.Clear();
        listObstasclePos.Clear();
        InitListPosition(isLeft, posX, disInit);

        obtasclePool.Clear();
        diamondPool.Clear();
        SwitchMapWorldCup(songId);

        InitStartGame();
    }

    /// <summary>
    /// Theme 5 swaps in a different obstacle prefab and side offsets; each call fills both pools
    /// with 15 fresh instances.
    /// </summary>
    private void SwitchMapWorldCup(int songId)
    {
        obstacleCurrentPref = obstaclePref;
        LeftObstascleCurrentPos = leftObstasclePos;
        RightObstascleCurrentPos = rightObstasclePos;

        if (ThemeIdCurrent == 5)
        {
            obstacleCurrentPref = obstacleWorldCupPref;
            LeftObstascleCurrentPos = leftObstascleSoccerPos;
            RightObstascleCurrentPos = rightObstascleSoccerPos;
        }

        diamondPool.InStance(diamondPref, 15, obstaclesHolder);
        obtasclePool.InStance(obstacleCurrentPref, 15, obstaclesHolder);
    }

    /// <summary>
    /// Hides every pooled object, resets the placement cursor and starts the passed counter at 1,
    /// then lays out the first batch from the precomputed lists.
    /// </summary>
    public void InitStartGame()
    {
        currentObstascle = 0;
        lastAppearTime = 0;

        diamondPool.SetActive(false);
        obtasclePool.SetActive(false);

        totalCP = Sections * SectionCPCount;
        BallLastScan.Instance.ObstaclePassed = 1;

        InitObstacleDefaul();
    }
    private void SetIsWait()
    {
        isWait = !isWait;
    }
    /// <summary>
    /// Turns note times into track placements. A note is kept only if it comes at least MinSyncNote
    /// seconds after the last kept one, and each kept note flips the side. With MinSyncNote 0.5 and
    /// notes at 0.2, 0.6, 0.9 and 1.3, 0.2 and 0.9 are skipped, 0.6 gets side true and 1.3 gets
    /// side false. The diamond sits at disInit + time × speedDefault, and its obstacle sits
    /// obstacleDis further on.
    /// </summary>
    void InitListPosition(bool isLeft, float lastAppearTime, float disInit)
    {
        for (int i = 0; i < dataNote.Count; i++)
        {
            if (dataNote[i].timeAppear - lastAppearTime >= MainGameManager.Instance.mainGameConfigs.MinSyncNote)
            {
                isLeft = !isLeft;

                float timeAppear = dataNote[i].timeAppear;
                float distance = disInit + timeAppear * speedDefault;

                listDiamondPos.Add(GetObjectNode(isLeft, distance));

                float distanceObtascle = distance + obstacleDis;

                listObstasclePos.Add(GetObjectNode(isLeft, distanceObtascle));
                lastAppearTime = timeAppear;
            }
        }
    }


    /// <summary>
    /// Samples the spline at a distance, then converts that point back to a TF value because the
    /// orientation lookup takes TF, not distance.
    /// </summary>
    CustomeObjTrans GetObjectNode(bool isCheck, float distance)
    {
        var customeObjTrans = new CustomeObjTrans();
        var position = TrackSpline.InterpolateByDistance(distance);
        var f = TrackSpline.GetNearestPointTF(position);
        var q = TrackSpline.GetOrientationFast(f);
        customeObjTrans.isRightSide = isCheck;
        customeObjTrans.position = position;
        customeObjTrans.quaternion = q;
        return customeObjTrans;
    }

    /// <summary>
    /// Repeats InitListPosition's filter over the first DEFAULOBSTACLE notes so that
    /// currentObstascle steps through the list entries in the same order, placing one diamond and
    /// one numbered obstacle for each accepted note.
    /// </summary>
    void InitObstacleDefaul()
    {
        for (int i = 0; i < DEFAULOBSTACLE; i++)
        {
            if (dataNote[i].timeAppear - lastAppearTime >= MainGameManager.Instance.mainGameConfigs.MinSyncNote)
            {
                GameObject diamond = diamondPool.GetObject();
                diamond.transform.position = listDiamondPos[currentObstascle].position;
                diamond.transform.rotation = listDiamondPos[currentObstascle].quaternion;
                diamond.name = dataNote[i].timeAppear.ToString();
                lastAppearTime = dataNote[i].timeAppear;

                SetLeftRightPosition(listDiamondPos[currentObstascle].isRightSide, diamond, leftDiamondPos, rightDiamondPos);

                //Diamond transform
                var temp = diamond.GetComponentInChildren<BoxCollider>();

                // The collider child is moved back to its diamond's origin before being offset, so
                // a reused diamond does not keep an earlier shift.
                temp.transform.localPosition = new Vector3(0, 0, 0);

                // The collider child gets the obstacle side offsets with the two vectors passed in
                // reverse order compared with the diamond's own call.
                SetLeftRightPosition(listDiamondPos[currentObstascle].isRightSide, temp.gameObject, RightObstascleCurrentPos, LeftObstascleCurrentPos);

                GameObject obtascle = obtasclePool.GetObject();
                obtascle.transform.position = listObstasclePos[currentObstascle].position;
                obtascle.transform.rotation = listObstasclePos[currentObstascle].quaternion;

                SetLeftRightPosition(listObstasclePos[currentObstascle].isRightSide, obtascle, LeftObstascleCurrentPos, RightObstascleCurrentPos);

                TextMeshPro percent = obtascle.GetComponentInChildren<TextMeshPro>();
                percent.text = (currentObstascle + 1).ToString();
                obtascle.name = "Obstacles " + currentObstascle.ToString();

                // Entries whose side flag is false get an extra Rotate with 180 on Y, applied to
                // the obstacle and to its label.
                if (!listObstasclePos[currentObstascle].isRightSide)
                {
                    obtascle.transform.Rotate(new Vector3(obtascle.transform.rotation.x, 180f, obtascle.transform.rotation.z));
                    percent.transform.Rotate(new Vector3(percent.transform.rotation.x, 180f, percent.transform.rotation.z));
                }

                currentObstascle++;
            }
        }
    }

    void OnPassObstacle(GameObject gameObject)
    {
        CreateNode();
    }

    /// <summary>
    /// Called for every obstacle the ball passes. It places one more pair while entries remain, and
    /// once ObstaclePassed reaches Count − 2, e.g. 18 of 20 entries, it schedules the finish.
    /// </summary>
    public void CreateNode()
    {
        if (currentObstascle < listObstasclePos.Count - 1)
        {
            GenerateObstacle();
            GenerateDiamond();
            currentObstascle++;
        }

        if (BallLastScan.Instance.ObstaclePassed >= listObstasclePos.Count - 2)
        {
            FinishGame();
        }
    }

    void GenerateDiamond()
    {
        GameObject diamond = diamondPool.GetObject();

        // The pool can return no object; this pair is then skipped, but CreateNode still advances
        // currentObstascle.
        if (diamond == null)
        {
            return;
        }

        diamond.transform.position = listDiamondPos[currentObstascle].position;
        diamond.transform.rotation = listDiamondPos[currentObstascle].quaternion;
        // The name comes from the note at currentObstascle, while placements come from the
        // filtered list; the two indices match only if no notes were filtered out.
        diamond.name = dataNote[currentObstascle].timeAppear.ToString();


        SetLeftRightPosition(listDiamondPos[currentObstascle].isRightSide, diamond, leftDiamondPos, rightDiamondPos);

        //Diamond transform
        var temp = diamond.GetComponentInChildren<BoxCollider>();

        temp.transform.localPosition = new Vector3(0, 0, 0);

        SetLeftRightPosition(listDiamondPos[currentObstascle].isRightSide, temp.gameObject, RightObstascleCurrentPos, LeftObstascleCurrentPos);
    }
    void GenerateObstacle()
    {
        GameObject obtascle = obtasclePool.GetObject();

        if (obtascle == null)
        {
            return;
        }

        obtascle.transform.position = listObstasclePos[currentObstascle].position;
        obtascle.transform.rotation = listObstasclePos[currentObstascle].quaternion;

        SetLeftRightPosition(listObstasclePos[currentObstascle].isRightSide, obtascle, LeftObstascleCurrentPos, RightObstascleCurrentPos);

        TextMeshPro percent = obtascle.GetComponentInChildren<TextMeshPro>();
        percent.text = (currentObstascle + 1).ToString();
        // Rotate is relative, so the label is reset first; otherwise flips on a reused obstacle
        // would add up across reuses.
        percent.transform.localRotation = Quaternion.identity;
        obtascle.name = "Obstacles " + currentObstascle.ToString();
        if (!listObstasclePos[currentObstascle].isRightSide)
        {
            obtascle.transform.Rotate(new Vector3(obtascle.transform.rotation.x, 180f, obtascle.transform.rotation.z));
            percent.transform.Rotate(new Vector3(percent.transform.rotation.x, 180f, percent.transform.rotation.z));
        }
    }

    /// <summary>
    /// The first vector is used when the flag is true, whatever the parameter is called. Translate
    /// works in the object's local space, so the offset follows the spline orientation already
    /// applied.
    /// </summary>
    void SetLeftRightPosition(bool isLeft, GameObject gameObject, Vector3 leftPosition, Vector3 rightPosition)
    {
        if (isLeft)
        {
            gameObject.transform.Translate(leftPosition);
        }
        else
        {
            gameObject.transform.Translate(rightPosition);
        }
    }

    /// <summary>
    /// pingpongValue grows by 0.01 per frame and PingPong folds it into 0 to colorSpeed, giving a 0
    /// to 1 lerp factor; with colorSpeed 2 one sweep from start color to end color takes 200 active
    /// frames.
    /// </summary>
    private void Update()
    {
        if (mInitState < 2) return;

        if (isWait) return;

        pingpongValue += .01f;
        curLerp = Mathf.PingPong(pingpongValue, colorSpeed) / colorSpeed;
        currentColor = Color.Lerp(fromColor, targetColor, curLerp);
        currentDiamondColor = Color.Lerp(fromDiamondColor, targetDiamondColor, curLerp);

        if (ThemeIdCurrent != 5)
        {
            ChangeDiamondColor();
            ChangeRoadColor();
            ChangeObstacleColor();
            ChangeBallColor();
        }
    }

    void ChangeRoadColor()
    {
        // Writes into a shared material asset, so every section generator using this road material
        // changes color together.
        roadMaterials[currentRoadId].SetColor("_Color", currentColor);
    }

    void ChangeBallColor()
    {
        ballController.ChangeGlowColor(currentColor);

        for (int i = 0; i < ballRender.Length; i++)
        {
            ballRender[i].material.SetColor("_EmissionColor", currentColor);
        }

        for (int i = 0; i < explosionFxMaterial.Length; i++)
        {
            explosionFxMaterial[i].SetColor("_TintColor", currentColor);
        }
    }

    void ChangeObstacleColor()
    {
        mats[1].SetColor("_EmissionColor", currentColor);
    }

    void ChangeDiamondColor()
    {
        mats[2].color = currentDiamondColor;

        for (int i = 0; i < diamondColiFxMaterial.Length; i++)
        {
            diamondColiFxMaterial[i].SetColor("_TintColor", currentDiamondColor);
        }
        if (StaminaView.instance != null)
        {
            StaminaView.instance.ChangeColor(currentDiamondColor);
        }
    }

    /// <summary>
    /// Pausing is allowed only while the song is actually playing, a controller exists and the
    /// first-play handoff is not pending.
    /// </summary>
    public bool IsAbletoPause()
    {
        if (curAudioSr == null)
        {
            return false;
        }

        if (Controller == null)
        {
            return false;
        }

        if (IsNeedLoadingFirstGamePlay())
        {
            return false;
        }

        if (!curAudioSr.isPlaying)
        {
            return false;
        }

        return true;
    }

    public bool PauseGame()
    {
        curAudioSr.Pause();
        Controller.Stop();
        // Freezes any pending finish delay through its time scale, so the endless transition does
        // not fire while paused.
        SetFinishTweener(true);
        return true;
    }

    public bool ResumeGame()
    {
        curAudioSr.UnPause();
        Controller.Play();
        SetFinishTweener(false);
        return true;
    }

    public void SetFinishTweener(bool isPause)
    {
        if (finishTweener == null) return;

        if (!finishTweener.IsPlaying()) return;

        finishTweener.timeScale = isPause ? 0 : 1;
    }

    public void StartUnPauseGame()
    {
        StartCoroutine(IEUnpauseGame());
    }

    /// <summary>
    /// Resume with a run-up. After a 0.25 s fade to black the controller is moved back by
    /// controllerSpeed × 2.5, e.g. 50 units at speed 20, and audio stays paused until the
    /// controller is back at its recorded position, so the music picks up where the ball left it.
    /// </summary>
    IEnumerator IEUnpauseGame()
    {
        //start fade
        float controllerLastPostion = Controller.Position;
        StartCoroutine(MMFade.FadeCanvasGroup(fadeLayer, 0.25f, 1f, true));
        yield return new WaitForSeconds(0.25f);

        //Continue controller
        Controller.Position = Controller.Position - (controllerSpeed * 2.5f);

        Controller.Play();
        StartCoroutine(MMFade.FadeCanvasGroup(fadeLayer, 1f, 0f, true));

        while (controllerLastPostion > Controller.Position)
        {
            yield return null;
        }

        curAudioSr.UnPause();

        // Uses the same finish threshold as CreateNode.
        if (BallLastScan.Instance.ObstaclePassed >= listObstasclePos.Count - 2)
        {
            FinishGame();
        }
    }

    /// <summary>
    /// Returns to the base pace: pitch 1 and speedDefault, the song-velocity speed from IESetup,
    /// which undoes endless-mode speed-ups. Any pending finish delay is killed so it cannot start
    /// an endless loop on top of the replay.
    /// </summary>
    public void ReplayGamePlay(bool isNeedResetScore = false, System.Action callback = null)
    {
        pitchRate = 1f;

        if (finishTweener != null)
        {
            finishTweener.Kill();
            finishTweener = null;
        }

        GamePlayDataCtrl.Instance.Reset();

        var songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        var songItem = ConfigManager.Instance.configSongData.GetSongDataById(songId);

        endlessModeCount = 0;
        Controller.Speed = speedDefault;
        controllerSpeed = Controller.Speed;

        Controller.Speed *= pitchRate;

        timeDelayEndlessMode = 2;

        ResetGamePlay(isNeedResetScore, callback);
    }

    private Coroutine resetGamePlayCoroutine;

    public void ResetGamePlay(bool isNeedResetScore = false, System.Action callback = null)
    {
        // A reset already running is stopped, so only the new one rebuilds and starts the song.
        if (resetGamePlayCoroutine != null) StopCoroutine(resetGamePlayCoroutine);
        resetGamePlayCoroutine = StartCoroutine(IEResetGamePlay(isNeedResetScore, callback));
    }

    /// <summary>
    /// Order matters here. The controller stops and the screen fades for 0.5 s before the
    /// controller is moved back and the obstacles are rebuilt, so the jump is hidden. Audio then
    /// restarts after the same TimeInitGame + TimeOffSet delay as PlayMusic. With TimeInitGame 3
    /// and speed 20, a note at 2 s sits 60 + 40 units past the start and is reached at 5 s, as the
    /// sound starts 3 s plus the offset in.
    /// </summary>
    IEnumerator IEResetGamePlay(bool isNeedResetScore = false, System.Action callback = null)
    {
        if (isNeedResetScore)
        {
            GamePlayDataCtrl.Instance.Reset();
        }

        //Stop controller
        Controller.Stop();

        //start fade
        StartCoroutine(MMFade.FadeCanvasGroup(fadeLayer, 0.5f, 1f, true));
        yield return new WaitForSeconds(0.5f);

        //Reset controller
        Controller.Position = Controller.InitialPosition;

        RePositionObstacle(MainGameManager.Instance.mainGameConfigs.MIN_NOTE_SYNC, MainGameManager.Instance.mainGameConfigs.OBSTACLE_DISTANCE);

        //Continue controller
        Controller.Play();
        StartCoroutine(MMFade.FadeCanvasGroup(fadeLayer, 1f, 0f, true));

        curAudioSr.Stop();
        yield return new WaitForSeconds(MainGameManager.Instance.mainGameConfigs.TimeInitGame + MainGameManager.Instance.mainGameConfigs.TimeOffSet);
        curAudioSr = SoundPalette.Instance.PlaySound(_currentSong, _volume, pitchRate, ballController.transform.position);

        if (callback != null)
        {
            callback();
        }
    }

    public bool GetmInitState()
    {
        return mInitState == 2;
    }

    /// <summary>
    /// Ids are 1-based for roadMaterials, and theme 5 always takes the last material.
    /// buildGenerator reads RoadMaterial, so this has to run before IESetup for the road to use the
    /// chosen material.
    /// </summary>
    public void SetRoadModelById(int id)
    {
        if (ThemeIdCurrent == 5)
        {
            currentRoadId = roadMaterials.Length - 1;
            RoadMaterial = roadMaterials[currentRoadId];
        }
        else
        {
            currentRoadId = id - 1;
            RoadMaterial = roadMaterials[currentRoadId];
        }
    }

    public void StartGamePlay()
    {
        StartCoroutine(IESetup());
    }

    /// <summary>
    /// Sizes the track from the song. Example: last note at 120 s and speed 25 give 3000 + 4 × 20 =
    /// 3080 units; Sections = max(3080 / 1500 truncated to 2, 6) = 6; SectionCPCount = 154 / 6 + 1
    /// = 26 with integer division. The loop then adds 2 + 3 + 6 × 26 − 1 = 160 control points after
    /// the two fixed ones, the first 6 of them straight.
    /// </summary>
    IEnumerator IESetup()
    {
        int songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;

        ConfigSongItem songItem = ConfigManager.Instance.configSongData.GetSongDataById(songId);

        MainGameManager.instance.mainGameConfigs.TotalScoreGame = 0;

        Controller.Speed = Controller.Speed * songItem.velocity;
        speedDefault = Controller.Speed;
        controllerSpeed = Controller.Speed;
        Controller.Speed = controllerSpeed * pitchRate;


        // Reads the last note, so dataNote must be set and hold at least one entry before this
        // runs.
        float lengthNeed = dataNote[dataNote.Count - 1].timeAppear * Controller.Speed;

        lengthNeed += 4 * CPStepSize;

        Sections = Mathf.Max((int)(lengthNeed / 1500), 6);

        SectionCPCount = Mathf.RoundToInt(lengthNeed / CPStepSize) / Sections + 1;

        mInitState = 1;

        mGenerators = new CurvyGenerator[Sections];
        TrackSpline.Add().position = Vector3.zero;
        TrackSpline.Add().position = new Vector3(0, 0, CPStepSize);

        mDir = Vector3.forward;

        int totalTrackCP = TailCP + HeadCP + Sections * SectionCPCount - 1;

        for (int i = 0; i < totalTrackCP; i++)
        {
            if (i < 6)
            {
                addStraightTrackCP();
            }
            else
            {
                addTrackCP();
            }
        }

        // Marks the first control point of each section, starting after the tail, as an
        // orientation anchor.
        for (int i = TailCP; i < TrackSpline.ControlPointCount - HeadCP; i += SectionCPCount)
        {
            TrackSpline.ControlPoints[i].OrientationAnchor = true;
        }

        // create Sections
        for (int i = 0; i < Sections; i++)
        {
            mGenerators[i] = buildGenerator();
            mGenerators[i].name = "Generator " + i;
            mGenerators[i].gameObject.isStatic = true;
        }

        // wait for all generators to initialize
        for (int i = 0; i < Sections; i++)
            while (!mGenerators[i].IsInitialized)
                yield return null;

        // update Sections
        for (int i = 0; i < Sections; i++)
        {
            // Section i covers control points from i × SectionCPCount + TailCP to the next
            // section's start, so the sections join end to end.
            updateSectionGenerator(mGenerators[i], i * SectionCPCount + TailCP, (i + 1) * SectionCPCount + TailCP);
        }

        // The ball starts one control point past the tail; InitialPosition is where resets return
        // it and where obstacle distances are measured from.
        Controller.AbsolutePosition = TrackSpline.ControlPoints[TailCP + 1].Distance;
        Controller.InitialPosition = TrackSpline.ControlPoints[TailCP + 1].Distance;

        mUpdateIn = SectionCPCount;

        totalCP = Sections * SectionCPCount;
        generatorCount = Sections;
        ballRender = ballController.model;
        currentColor = mats[1].color;
        mInitState = 2;
    }

    /// <summary>
    /// Builds one section's mesh pipeline: spline path and rectangle cross-section (width 10,
    /// height 1) feed an extrusion, then a volume mesh with the road material, then a mesh with no
    /// collider or shadows. AutoRefresh is off, so meshes are only rebuilt by
    /// updateSectionGenerator.
    /// </summary>
    CurvyGenerator buildGenerator()
    {
        var gen = CurvyGenerator.Create();
        gen.AutoRefresh = false;
        var inputPath = gen.AddModule<InputSplinePath>();
        var inputShape = gen.AddModule<InputSplineShape>();
        var extrusion = gen.AddModule<BuildShapeExtrusion>();
        var volumeMesh = gen.AddModule<BuildVolumeMesh>();
        var meshModule = gen.AddModule<CreateMesh>();

        inputPath.gameObject.isStatic = true;
        inputShape.gameObject.isStatic = true;
        extrusion.gameObject.isStatic = true;
        volumeMesh.gameObject.isStatic = true;
        meshModule.gameObject.isStatic = true;

        inputPath.OutputByName["Path"].LinkTo(extrusion.InputByName["Path"]);
        inputShape.OutputByName["Shape"].LinkTo(extrusion.InputByName["Cross"]);
        extrusion.OutputByName["Volume"].LinkTo(volumeMesh.InputByName["Volume"]);
        volumeMesh.OutputByName["VMesh"].LinkTo(meshModule.InputByName["VMesh"]);

        inputPath.Spline = TrackSpline;
        inputPath.UseCache = true;

        var shape = inputShape.SetManagedShape<CSRectangle>();
        shape.Width = 10;
        shape.Height = 1;

        extrusion.Optimize = false;
        volumeMesh.Split = false;
        volumeMesh.SetMaterial(0, RoadMaterial);
        volumeMesh.MaterialSetttings[0].KeepAspect = CGKeepAspectMode.ScaleV;
        meshModule.Collider = CGColliderEnum.None;
        meshModule.CastShadows = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshModule.ReceiveShadows = false;

        return gen;
    }

    /// <summary>
    /// Shifts the spline window forward by one section: SectionCPCount control points are deleted
    /// from the start and as many added at the head. Their lengths are subtracted from the
    /// controller's absolute position, so the ball stays at the same spot on the shortened spline.
    /// </summary>
    void advanceTrack()
    {
        timeSpline.Start();

        float pos = Controller.AbsolutePosition;

        // remove track CPs
        for (int i = 0; i < SectionCPCount; i++)
        {
            pos -= TrackSpline.ControlPoints[0].Length;
            TrackSpline.ControlPoints[0].Delete();
        }

        // add track CPs
        for (int i = 0; i < SectionCPCount; i++)
        {
            addTrackCP();
        }

        // recalculate
        TrackSpline.Refresh();

        TrackSpline.ControlPoints[TrackSpline.ControlPointCount - 1].OrientationAnchor = true;
        TrackSpline.Refresh();

        Controller.AbsolutePosition = pos;

        mUpdateSpline = false;

        timeSpline.Stop();

        // The matching section mesh is rebuilt 0.2 s later, in a separate call, through
        // advanceSections.
        Invoke("advanceSections", .2f);
    }

    /// <summary>
    /// Reuses the oldest generator for the newest section, ending HeadCP + 1 control points before
    /// the spline's end; with 6 sections the index cycles 0 to 5 and wraps.
    /// </summary>
    void advanceSections()
    {
        CurvyGenerator gen = mGenerators[mCurrentGen++];
        int endCP = TrackSpline.ControlPointCount - HeadCP - 1;

        updateSectionGenerator(gen, endCP - SectionCPCount, endCP);

        if (mCurrentGen == Sections)
            mCurrentGen = 0;
    }

    void updateSectionGenerator(CurvyGenerator gen, int startCP, int endCP)
    {
        var inputPath = gen.FindModules<InputSplinePath>(true)[0];

        inputPath.StartCP = TrackSpline.ControlPoints[startCP];
        inputPath.EndCP = TrackSpline.ControlPoints[endCP];

        var volumeMesh = gen.FindModules<BuildVolumeMesh>(false)[0];
        // Only the fractional part of the previous section's end V is carried over, so the texture
        // stays continuous while the offset stays in 0 to 1; this relies on sections being rebuilt
        // in track order.
        volumeMesh.MaterialSetttings[0].UVOffset.y = lastSectionEndV % 1;

        timeCG.Start();
        gen.Refresh(false);//Render Road model
        timeCG.Stop();

        CGVMesh dat = volumeMesh.OutVMesh.GetData<CGVMesh>();

        // The last vertex's V becomes the starting offset for whichever section is built next.
        lastSectionEndV = dat.UV[dat.Count - 1].y;
    }

    /// <summary>
    /// Waits 5 / pitchRate seconds, e.g. 4 s at pitch 1.25, and kills any earlier pending finish
    /// first, so only one transition can be scheduled.
    /// </summary>
    public void FinishGame()
    {
        float timeDelay = 5.0f / pitchRate;

        if (finishTweener != null)
        {
            finishTweener.Kill();
        }

        finishTweener = DOVirtual.DelayedCall(timeDelay, () =>
        {
            if (IsNeedLoadingFirstGamePlay())
            {
                LoadingFirstGamePlay();
            }
            else
            {
                LoadingEndlessMode();
            }
        }).Play();
    }

    /// <summary>
    /// Each loop multiplies pitch and speed by 1.25, and the factors compound: after two loops both
    /// are 1.5625 times the base until ReplayGamePlay restores them. The title shows a localized
    /// prefix with the loop count and is hidden again after 4 s.
    /// </summary>
    void LoadingEndlessMode()
    {
        totalCP = Sections * SectionCPCount;
        pitchRate *= 1.25f;
        Controller.Speed = controllerSpeed * 1.25f;
        controllerSpeed = Controller.Speed;
        ResetGamePlay();
        CheckEndlessModeAnalytic();

        endlessModeTitle.text = string.Format("{0} {1}", SingletonMono<CyraraLocalization>.instance.GetString(605), endlessModeCount);
        endlessModeTitle.gameObject.SetActive(true);

        endlessModeAnimator.Play("EndlessModeTitle");

        endlessModeTweener = DOVirtual.DelayedCall(4, () =>
        {
            endlessModeTweener.Kill();
            endlessModeTitle.gameObject.SetActive(false);
        }).Play();
    }

    void LoadingFirstGamePlay()
    {
        ballController.LoadingFirstGameplay();
    }

    /// <summary>
    /// True only when no completed plays are recorded and the tutorial is not currently showing.
    /// </summary>
    bool IsNeedLoadingFirstGamePlay()
    {
        if (PlayerDataService.Instance.GetPlayerData().gameData.totalGamePlay <= 0 &&
            !MainGameManager.Instance.IsShowTutorial)
        {
            return true;
        }

        return false;
    }

    private static readonly System.Random randomF = new System.Random();

    /// <summary>
    /// Each call bends the running direction mDir by random angles of up to ±Curvation on each axis
    /// and places the new control point CPStepSize beyond the last one along it. With chance
    /// rotateFrequency the point also rolls by those angles times 3 × rotateScale, e.g. 6° extra
    /// for curvZ 4 and rotateScale 0.5; otherwise it copies the previous point's rotation.
    /// </summary>
    void addTrackCP()
    {
        var curvX = -Random.value * CurvationX * DTUtility.RandomSign();
        var curvY = Random.value * CurvationY * DTUtility.RandomSign();
        var curvZ = Random.value * CurvationZ * DTUtility.RandomSign(); ;
        Transform tf = TrackSpline.ControlPoints[TrackSpline.ControlPointCount - 1].transform;

        mDir = Quaternion.Euler(curvX, curvY, curvZ) * mDir;

        CurvySplineSegment cp = TrackSpline.InsertAfter(null);
        cp.OrientationAnchor = true;

        cp.localPosition = tf.position + mDir * CPStepSize;

        var songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        var songItem = ConfigManager.Instance.configSongData.GetSongDataById(songId);

        //Track rotate
        float p = 3f * songItem.rotateScale;

        if (randomF.NextDouble() < songItem.rotateFrequency)
        {
            cp.rotation = tf.rotation * Quaternion.Euler(curvX * p, curvY * p, curvZ * p);
        }
        else
        {
            cp.rotation = tf.rotation;
        }
    }

    /// <summary>
    /// The local Curvation values of zero hide the fields, so both angles are 0: mDir is kept and
    /// the point is placed straight ahead with identity rotation.
    /// </summary>
    void addStraightTrackCP()
    {
        float CurvationX = 0f;
        float CurvationY = 0f;

        var curvX = -Random.value * CurvationX * DTUtility.RandomSign();
        var curvY = Random.value * CurvationY * DTUtility.RandomSign();
        Transform tf = TrackSpline.ControlPoints[TrackSpline.ControlPointCount - 1].transform;

        mDir = Quaternion.Euler(curvX, curvY, 0f) * mDir;

        CurvySplineSegment cp = TrackSpline.InsertAfter(null);
        cp.localPosition = tf.position + mDir * CPStepSize;
        cp.rotation = Quaternion.Euler(curvX, curvY, 0);
    }


    /// <summary>
    /// Copies this round's score, diamond count and switch count into one result and passes it to
    /// three player-data accumulators.
    /// </summary>
    public void CheckLevelUp()
    {
        //Push playerdata
        ResultGamePlayData result = new ResultGamePlayData();
        result.score = GamePlayDataCtrl.Instance.score;
        result.diamond = GamePlayDataCtrl.Instance.diamondCount;
        result.swicthCount = GamePlayDataCtrl.Instance.swicthCount;

        PlayerDataService.Instance.AddResultTotal(result);
        PlayerDataService.Instance.AddResultScore(result);
        PlayerDataService.Instance.AddResultAverageScore(result);
    }

    private void ShowLevelUp()
    {
        levelUpLayerCtrl.Show();
    }

    /// <summary>
    /// Uses the same TimeInitGame + TimeOffSet delay as IEResetGamePlay, so first-play audio lines
    /// up with obstacles laid out TimeInitGame seconds of travel ahead.
    /// </summary>
    public IEnumerator PlayMusic()
    {
        yield return new WaitForSeconds(MainGameManager.Instance.mainGameConfigs.TimeInitGame + MainGameManager.Instance.mainGameConfigs.TimeOffSet);
        curAudioSr = SoundPalette.Instance.PlaySound(_currentSong, _volume, pitchRate, ballController.transform.position);

        ballController.CheckShowTutorial();
    }

    /// <summary>
    /// Must be called before IESetup, GenerateObstacle and RePositionObstacle, which all index this
    /// list.
    /// </summary>
    public void SetNoteData(List<NoteData> noteData)
    {
        dataNote = noteData;
    }

    public void SetVolume(float vol)
    {
        _volume = vol;
    }
    void CheckEndlessModeAnalytic()
    {
        endlessModeCount++;
        AnalycticService.Instance.LogEvent("EndlessMode", new Dictionary<string, object>
        {
            {"Count",endlessModeCount}
        });
    }
}
