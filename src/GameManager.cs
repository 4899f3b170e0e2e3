/*
 * Central controller for a round and for saved player data. Awake registers the shared instance
 * and loads PlayerPrefs. Start picks the mode and either opens the store (Skillz) or calls
 * gameStart, which resets state and shows the tutorial until ReadyToStart sets isstart. During a
 * round, touch or arrow input moves through BoxMap, and FixedUpdate removes path on a timer that
 * speeds up with the score. A result of zero or less, or Skillz time running out, starts gameEnd,
 * which leads to setRestScene and Save. Other panels set isPause and isStart to pause and resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public GameObject tutorialui;
    public GameObject gameui;
    public GameObject restui;
    public GameObject skillzRestui;
    public GameObject pauseui;
    public GameObject facebookui;
    public GameObject loadingui;
    public GameObject earnui;
    public AudioClip beep;
    public AudioClip buysuccess;
    private AudioSource audiosource;

    public GameObject storeui;
    public GameObject continueui;

    /*동적으로 만들어질 오브젝트 들의 스케일 값*/
    public float object_scale;

    /*게임 횟수*/
    int gamecount = 0;

    /*광고를 했는지 여부 */
    bool iscash;

    /*게임의 준비 여부*/
    bool isready = true;

    /*타임 업*/
    bool timeisup = false;

    /// <summary>
    /// Length of the Skillz countdown in seconds. FixedUpdate turns elapsed time into GameTime as a
    /// percentage of this value.
    /// </summary>
    public int CookingTime = 1;
    /*캐릭터 수 관리*/
    int character_count;

    int skillz_difficulty = 0;

    /*스킬즈 */
    bool isskillz = false;

    /*페이스북 연동 */
    bool isfacebook = false;

    /*사용자 선정 캐릭터*/
    string select_character = string.Empty;

    /*경과 시간을 체크하기위해*/
    float curr_Time=0;

    [SerializeField]
    int[] scoreNumber=null;

    /*사용자 보유 케릭터들, 최초값으로 Penguin */
    ArrayList user_characterlist;

    Dictionary<string, int> user_characterdictionary;

    /*현재 게임력 */
    float game_time = 0;

    /// <summary>
    /// Time.time of the last path removal, which FixedUpdate compares against the current interval.
    /// </summary>
    float delta_delete_time = 0;

    //최고점수
    int bestpoint;
    //게임시 점수
    int gamepoint;
    //게임 재화 
    int gemcount;


    public static GameManager current;
    /*게임 시작 후에 Key가 먹히도록 */
    bool isstart = false;

    /*게임 설정 */
    bool ispause = false;

    public bool isCash { get { return iscash; } set { iscash = value; } }
    public int CharacterCount { get { return character_count; } set { character_count = value; } }
    public int SkillzDifficulty { get { return skillz_difficulty; } set { skillz_difficulty = value; } }
    public bool isSkillz { get { return isskillz; } set { isskillz = value; } }
    public bool isFacebook { get { return isfacebook; } set { isfacebook = value; } }
    public float GameTime { get { return game_time; } set { game_time = value; } }
    public bool isStart { get { return isstart; } set { isstart = value; } }
    public bool isReady { get { return isready; } set { isready = value; } }
    public bool isPause { get { return ispause; } set { ispause = value; } }
    public int BestPoint { get { return bestpoint; } }
    public int GamePoint { get { return gamepoint; } set { gamepoint = value; } }
    public int GemCount { get { return gemcount; } set { gemcount = value; } }

    public ArrayList UserCharacterList { get { return user_characterlist;} set { user_characterlist = value; } }
    public string SelectCharacter { get { return select_character;  } set{select_character=value; } }
    // Use this for initialization
    void Start ()
    {
        /*단일 플레이의 경우*/
        if (PlayerPrefs.GetString("GameMode") == "Single")
        {
            // A missing or unknown GameMode leaves isskillz false, so the single-player branch
            // below still runs.
            isskillz = false;
            HeyzapManager.current.showBanner();
        }
        /*스킬즈의 경우*/
        else if (PlayerPrefs.GetString("GameMode") == "Skillz")
        {
            isskillz = true;
            HeyzapManager.current.hideBanner();
        }

        /*페이스북의 경우*/
        if (isfacebook && !isskillz)
        {
            HeyzapManager.current.showBanner();
            gameStart();
        }
        else if(isskillz)
        {
            // Skillz rounds open the store first and return before gameStart, so no round is
            // prepared here.
            storeui.GetComponent<Store>().enableUI();
            return;
        }
        /*단일 플레이를 맨위쪽 배너 설정을 하고 게임 시작.*/
        else
        {
            HeyzapManager.current.showBanner();
            gameStart();
        }
    }

    void Awake()
    {
        // The first instance becomes GameManager.current, and later copies destroy their
        // GameObject.
        if (current == null)
        {
            current = this;
        }
        else
        {
            Destroy(gameObject);
        }

        Screen.orientation = ScreenOrientation.Portrait;
        SkillzDifficulty = 5;
        audiosource = gameObject.AddComponent<AudioSource>();
        audiosource.loop = false;
        // Loading in Awake means the saved character, best score and gems are ready before any
        // Start method runs on other scripts.
        Load();

    }

    void OnMouseDown()
    {
    }

    /*실시간 점검을 해서 좌우를 움직이게하는 함수 수행*/
    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    /*현재 왼쪽 인지 오른쪽 인지를 찍어 줌*/
                    Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    // The world-space x of a touch is split at the origin. A touch to the right
                    // moves forward, and one at or left of it turns. Several touches that begin in
                    // the same frame each act.
                    if (wp.x > 0)
                        button_Foward();
                    if (wp.x <= 0)
                        button_Turn();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {

            button_Turn();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {

            button_Foward();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            /*게임 시작전*/

            if (!isready && !isstart && !storeui.activeSelf)
            {
                SceneManager.LoadScene("StartScene");
            }
            else if (isstart && !ispause)
            {
                Debug.Log("Pause Set");
                pauseui.GetComponent<Pause>().enableUI();
            }
            else if(isstart && ispause)
            {
                Debug.Log("Pause End");
                pauseui.GetComponent<Pause>().button_Start();
            }
        }
    }

    public void gameBack()
    {
        isSkillz = false;
        SceneManager.LoadScene("StartScene");
    }

    public void button_Foward()
    {
        if (!isstart)
           return;
        // Input is ignored before ReadyToStart and while paused.
        if (isstart && ispause)
            return;
        // A BoxMap result at or below zero ends the round and starts both end coroutines.
        // gameEnd's isstart guard keeps a repeated trigger from running its body twice.
        if (BoxMap.current.setForward() <= 0)
        {
            StartCoroutine(gameEnd());
            StartCoroutine(gameEndSkillz());
        }
    }

    public void button_Turn()
    {
        if (!isstart)
            return;
        if (isstart && ispause)
            return;

        if (BoxMap.current.setTurn() <= 0)
        {
            StartCoroutine(gameEnd());
            StartCoroutine(gameEndSkillz());
        }
    }

    public IEnumerator gameEndSkillz()
    {
        // Waits past gameEnd's own one-second delay, then acts only for a Skillz game still
        // flagged in PlayerPrefs.
        yield return new WaitForSeconds(5f);
        if (isskillz && PlayerPrefs.GetInt("SkillzGame")==1)
        {
            Debug.Log("Match Rules:");
            setRestGameSkillz(false);
        }
    }

    public void setRestGameSkillz(bool abort)
    {
        // Hides the Skillz rest panel, logs the sum of scoreNumber and clears SkillzGame, so later
        // checks treat play as a normal game.
        skillzRestui.GetComponent<Rest>().disableUI();
        int t_total = 0;
        for (int i = 0; i < scoreNumber.Length; i++)
            t_total += scoreNumber[i];
        Debug.Log("total score" + t_total);
        PlayerPrefs.SetInt("SkillzGame", 0);
    }

    /*스킬즈 시작 버튼*/
    public void startSkillz()
    {
    }

    public void startSkillz_Scene()
    {
        PlayerPrefs.SetString("GameMode", "Skillz");
        SceneManager.LoadScene("MainScene");
    }

    /*전광판에서 게임 오버가 될 경우 처리 */
    public IEnumerator gameEnd()
    {
        if (isstart)
        {
            // Clearing isstart before the wait stops input and FixedUpdate at once, and makes a
            // second call during the delay do nothing.
            isstart = false;
            yield return new WaitForSeconds(1f);
            // Range(0, 100) yields 0 to 99. Values 86 to 99 (14 in 100) show an interstitial and
            // then the rest screen. Values 61 to 85 show the reward screen only if an ad is ready.
            // Every other value, and every Skillz game, goes straight to the rest screen.
            int random_earn = UnityEngine.Random.Range(0, 100);
            if (random_earn > 85 && PlayerPrefs.GetInt("SkillzGame") != 1 && !isskillz)
            {
                Debug.Log("show heyzap display showcontent");
                HeyzapManager.current.showInterstitialAd();
                setRestScene();
            }
            else if (random_earn > 60 && HeyzapManager.current.isReady() && PlayerPrefs.GetInt("SkillzGame") != 1 && !isskillz)
            {
                earnui.GetComponent<Earn>().enableUI();
            }
            else
            {
                Debug.Log("Failed heyzap display showcontent");
                setRestScene();
            }
        }
    }

    /*쉬는 화면으로 넘어 가는 함수. */
    public void setRestScene()
    {

        Debug.Log("setRestScene");
        pauseui.SetActive(false);
        // The best score and collected gems are merged before Save, and BoxMap's counter is zeroed
        // so the next round starts from none.
        if (bestpoint < gamepoint)
            bestpoint = gamepoint;
        // A negative BoxMap count is discarded rather than subtracted.
        if (BoxMap.current.GemCount >= 0)
            gemcount += BoxMap.current.GemCount;
        BoxMap.current.GemCount = 0;

        Debug.Log(PlayerPrefs.GetInt("SkillzGame"));

        gameui.GetComponent<Game>().disableUI();
        earnui.GetComponent<Earn>().disableUI();
        loadingui.GetComponent<Loading>().disableUI();
        /*스킬즈 게임에서 게임이 종료가 될 경우 */

        if (isskillz && PlayerPrefs.GetInt("SkillzGame") == 1)
        {
            Debug.Log("End Game");
            skillzRestui.GetComponent<Rest>().enableUI();
            FlurryManager.service.EndLogEvent("Skillz-Game-Start");
        }
        /*페이스북 게임이 종료가 될 경우*/
        else if (isfacebook)
        {
            restui.GetComponent<Rest>().disableUI();
            FlurryManager.service.EndLogEvent("Facebook-Game-Start");
        }
        else
        {
            restui.GetComponent<Rest>().enableUI();
            FlurryManager.service.EndLogEvent("Single-Game-Start");
        }
        Debug.Log("set Admob");
        Save();
    }





    /*게임 시작 준비 */
    public void gameStart()
    {
        // gameReady resets state first, and the tutorial then stays up until ReadyToStart. The
        // increased gamecount is stored only at the next Save.
        gameReady();
        tutorialui.GetComponent<Tutorial>().enableUI();
        gamecount++;
    }

    /*게임에 필요한 변수 값들에 대한 설정*/
    void gameReady()
    {
        /*게임 스타트 상태를 잠시 꺼놓음.*/
        isstart = false;
        // With isready true and isstart false, Escape does not leave the scene and input is
        // ignored while the tutorial shows.
        isready = true;
        ispause = false;
        timeisup = false;
        Debug.Log("Game Ready");
        curr_Time = 0f;
        gamepoint = 0;
        /*삭제하는 위치 초기화*/
        delta_delete_time = Time.time;
        restui.SetActive(false);

        /*동시짱 수 설정*/
        CharacterCount = 1;

        Debug.Log("Difficult : " + SkillzDifficulty);
        /*동시짱 수 설정과 게임 시간 설정*/
        if (isskillz)
        {
            // Skillz difficulties 5 and 6 play with three characters and 7 and 8 with two. Every
            // other difficulty, and every single game, uses one.
            if (SkillzDifficulty == 5 || SkillzDifficulty == 6)
            {
                CharacterCount = 3;
            }
            else if (SkillzDifficulty == 7 || SkillzDifficulty == 8)
            {
                 CharacterCount = 2;
            }
        }
        else
        {
            HeyzapManager.current.showBanner();
        }

        BoxMap.current.reset(CharacterCount);
        BoxMap.current.makeWay(select_character);
        /*시작 점수에 대한 위치를 꺼놓음.*/
        Vector3 t_localPosition = BoxMap.current.transform.localPosition;
        // The map is placed at -10, -10 in local space, and every panel is hidden. The tutorial
        // and Game panels are shown again by gameStart and ReadyToStart.
        t_localPosition.x = -10f;
        t_localPosition.y = -10f;
        BoxMap.current.transform.localPosition = t_localPosition;
        /*모든 툴 끄기*/
        restui.GetComponent<Rest>().disableUI();
        gameui.GetComponent<Game>().disableUI();
        earnui.GetComponent<Earn>().disableUI();
        storeui.GetComponent<Store>().disableUI();

        /*게임 총점을 위한 랜덤값 추가*/
        scoreNumber = new int[RangeRandom(5, 10)];
    }

    /*facebook 에 대한 Login 콜백 함수 */
    public void facebookLoginComplete()
    {
    }
    
    public void addGamePoint()
    {
        gamepoint++;

		if (isskillz && PlayerPrefs.GetInt ("SkillzGame") == 1) {
			// Range(0, Length) always yields a valid index, which spreads match points across the
			// buckets at random.
			scoreNumber [RangeRandom (0, scoreNumber.Length)]++;
		}
    }

    /*게임 시작*/
    public void ReadyToStart()
    {
        isready = false;
        // Switches from ready to running, so input, FixedUpdate timing and the HUD become active.
        isstart = true;
        ispause = false;
        tutorialui.GetComponent<Tutorial>().disableUI();
        gameui.GetComponent<Game>().enableUI();
    }

    /*콜백 함수*/
    public void Load()
    {
        // A missing preference splits to one empty entry. Any empty first entry becomes "Penguin",
        // so the list always starts with a named character.
        string[] user_char_names = PlayerPrefs.GetString("user_characterlist").Split(',');
        user_characterlist = new ArrayList();
        for (int i = 0; i < user_char_names.Length; i++)
        {
            user_characterlist.Add(user_char_names[i]);
        }
        if (user_characterlist[0].Equals(string.Empty))
        {
            user_characterlist[0] = "Penguin";
        }
        select_character = PlayerPrefs.GetString("selectcharacter");
        if (select_character.Equals(string.Empty))
        {
            select_character = "Penguin";
        }
        // GetInt returns 0 for keys that were never saved, so a new player starts with no best
        // score, gems or games.
        bestpoint = PlayerPrefs.GetInt("bestpoint");
        gemcount = PlayerPrefs.GetInt("gemcount");
		gamecount = PlayerPrefs.GetInt ("gamecount");
    }

    /*사용자 데이터 저장 콜백 함수*/
    public void Save()
    {
        string user_char_names = string.Empty;
        // Builds a comma-separated list of the non-empty names, the form that Load splits apart
        // again.
        for (int i = 0; i < user_characterlist.ToArray().Length; i++)
        {
            var char_name = user_characterlist.ToArray()[i].ToString();
            if (char_name != string.Empty)
            {
                if (i < user_characterlist.ToArray().Length)
                {
                    user_char_names += char_name + ",";
                }
                else
                {
                    user_char_names += (char_name);
                }
            }
        }
        PlayerPrefs.SetString("user_characterlist", user_char_names);
        PlayerPrefs.SetString("selectcharacter", select_character);
        PlayerPrefs.SetInt("bestpoint", bestpoint);
        PlayerPrefs.SetInt("gemcount", gemcount);
		PlayerPrefs.SetInt("gamecount", gamecount);
        // PlayerPrefs.Save writes to disk now instead of waiting for the application to exit.
        PlayerPrefs.Save();
    }


    /*타임 계산*/
    void FixedUpdate()
    {
        if (!isstart)
            return;
        // Timing runs only during an unpaused round, so pausing freezes both the countdown and
        // path removal.
        if (ispause)
            return;
        /*경과 시간을 체크한다.*/
        curr_Time = curr_Time + Time.deltaTime;
        // With CookingTime 1, 0.25 s elapsed gives alpha 0.75 and GameTime 75. At 1 s GameTime
        // reaches 0, and after that it goes negative.
        float alpha = (CookingTime - curr_Time) / CookingTime;
        game_time = alpha * 100;
        // The interval between path removals shrinks as the score rises. It is 3 s up to 10
        // points, 1 s for 11 to 20, 0.5 s for 101 to 130, and 0.11 s above 300.
        float t_time = 3f;
        if (gamepoint > 350)
        {
            t_time = 0.115f;
        }
        else if (gamepoint > 300)
        {
            t_time = 0.11f;
        }
        else if (gamepoint > 270)
        {
            t_time = 0.12f;
        }
        else if (gamepoint > 250)
        {
            t_time = 0.13f;
        }
        else if (gamepoint > 230)
        {
            t_time = 0.14f;
        }
        else if (gamepoint > 200)
        {
            t_time = 0.15f;
        }
        else if (gamepoint > 180)
        {
            t_time = 0.2f;
        }
        else if (gamepoint > 150)
        {
            t_time = 0.3f;
        }
        else if (gamepoint > 130)
        {
            t_time = 0.4f;
        }
        else if (gamepoint > 100)
        {
            t_time = 0.5f;
        }
        else if (gamepoint > 70)
        {
            t_time = 0.6f;
        }
        else if (gamepoint > 50)
        {
            t_time = 0.7f;
        }
        else if (gamepoint > 30)
        {
            t_time = 0.8f;
        }
        else if (gamepoint > 20)
        {
            t_time = 0.9f;
        }
        else if (gamepoint > 10)
        {
            t_time = 1f;
        }

        // In a Skillz game, difficulties 1 to 4 add 10, 7, 5 or 2 seconds. Above 8, any interval
        // over 1 s becomes 0.3 s, and for 6 to 8 it becomes 0.5 s. Difficulty 5 keeps the base
        // value.
        if (PlayerPrefs.GetInt("SkillzGame") == 1)
        {
			if (SkillzDifficulty == 1) {
				t_time += 10f;
			} else if(SkillzDifficulty == 2) {
				t_time += 7f;
			} else if(SkillzDifficulty == 3) {
				t_time += 5f;
			} else if(SkillzDifficulty == 4) {
				t_time += 2f;
			} else if (SkillzDifficulty > 8)
            {
                if (t_time > 1)
                {
                    t_time = 0.3f;
                }
            }
            else if(SkillzDifficulty > 5)
            {
					if (t_time > 1)
					{
						t_time = 0.5f;
					}
            }
        }
        // This floor means every score above 250 removes path at 0.13 s, because 0.12, 0.115 and
        // 0.11 are raised to it.
        if (t_time < 0.13f)
        {
            t_time = 0.13f;
        }
        /*게임이 0점이 될 경우에는 상태를 나가는 상태로 변경. */
        if (delta_delete_time + t_time < Time.time && isstart)
        {
            delta_delete_time = Time.time;
            if (BoxMap.current.deleteWay() <= 0)
            {
                StartCoroutine(gameEnd());
                StartCoroutine(gameEndSkillz());
            }
        }

        // Skillz rounds also end when GameTime reaches 0, and timeisup records this for
        // isTimeisUP.
        if (isskillz && game_time <= 0)
        {
            timeisup = true;
            StartCoroutine(gameEnd());
            StartCoroutine(gameEndSkillz());
        }
    }

    public void AddCurrTime(int t_curr_time)
    {
        if (!isstart)
            return;

        // Rewinds elapsed time by the gem bonus; if that would reach zero or below, elapsed time
        // is cleared instead.
        if (curr_Time - t_curr_time > 0)
        {
            curr_Time -= t_curr_time;
        }
        else
        {
            curr_Time = 0;
        }
        gameui.GetComponent<Game>().decreasetime(t_curr_time);
    }
    public void enableLoading()
    {
        loadingui.SetActive(true);
    }

    public void disableLoading()
    {
        loadingui.SetActive(false);
    }

    public void buyCharacterComplete(string character)
    {
        // An empty or null purchase result only hides the loading panel, and nothing is added or
        // saved.
        if(character == string.Empty || character == null)
        {
            disableLoading();
            return;
        }
        Debug.Log("buyCharacterComplete : " + character);
        // The bought character is owned and selected at once and saved. Then the store redraws and
        // the purchase sound plays.
        user_characterlist.Add(character);
        select_character = character;
        Save();
        Store t_store = storeui.GetComponent<Store>();
        t_store.refrashCharacter();
        t_store.checkCharacter();
        SoundManager.current.playmusic(buysuccess);
    }

    public int RangeRandom(int start, int end)
    {
        return UnityEngine.Random.Range(start, end);
    }
    public bool isTimeisUP()
    {
        return timeisup;
    }

    public void calcMoney()
    {
        restui.GetComponent<Rest>().calcMoney();
    }
}
