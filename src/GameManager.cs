/*
 * Runs a tap-to-clear puzzle on a 10 by 10 grid of colored star objects, and handles input, grid
 * state, scoring, level flow, item purchases and UI panels from one MonoBehaviour. A tap is mapped
 * from screen pixels to a grid cell. GetSelectedList then gathers the connected same-colored
 * group, or a 3x3 block when a bomb is armed, and DeleteDelay scores and destroys it before
 * calling CheckPass, adjustMatrix and GameEnd in that order. GameEnd uses IsEnded to detect a
 * board with no legal move, after which RewardShow and DeleteLeaveStar clear the remaining stars
 * and lead to NextLevel or the relive panel. The isBeingDelete flag is set by the spawn, refresh
 * and delete coroutines, and while it is set it blocks taps, compaction and refresh. Scores, level
 * targets and the star currency live in the DataManager singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using LitJson;
using System;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Passed as the only argument to the native helper's init call in Start.
    /// </summary>
    public string bMObKey;

    //一些按钮、字体等
    public Text starNumlabel;
    public Text currentScoreLabel;							//当前分数label
    public Text midLevelLabel;
    public Text midTargetLabel;
    public Text topLevelLabel;
    public Text topTargetLabel;
    public Text highestScoreLabel;							//最好记录
    public GameObject mainUi;								//游戏界面
    public GameObject helpPanel;							//静态游戏界面
    public GameObject startMenuPanel;						//菜单界面
    public GameObject giftPanel;                            //礼物界面
    public GameObject shopPanel;                            //商店界面
    public GameObject relivePanel;                          //复活界面

    //combo图片
    public Image comboImage;                                //combo图片控件
    /// <summary>
    /// Indexed 0, 1 and 2 by DeleteDelay according to group size, so it must hold at least three
    /// sprites.
    /// </summary>
    public Sprite[] comboes;                                //资源：combo1，combo2，combo3

    //背景色 5色星星
    public GameObject[] starPrefabs;

    //通关关卡动画
    public GameObject midLabels;
    /// <summary>
    /// Its starting local position is stored in Start, and it is slid in and out before the scene
    /// is reloaded.
    /// </summary>
    public GameObject overLabels;

    //消除星星特效
    public GameObject starEffectPrefab;

    //声音-taptap
    public AudioClip deleteClip;
    /// <summary>
    /// Played on the first AudioSource for groups of five or more, and deleteClip on the second.
    /// readyClip is played on the third, so the object needs at least three AudioSource components.
    /// </summary>
    public AudioClip comb1Clip;
    public AudioClip readyClip;

    //"消除" 提示文本
    public Text deleteTipsLabel;

    //通关标识
    public GameObject passImage;

    //剩余星星，奖励界面
    public Text endLeaveNumLabel;
    public Text rewardNumLabel;
    /// <summary>
    /// Slid to x zero when the end-of-level tally starts and reset to the stored x afterwards.
    /// </summary>
    public GameObject rewardGameObject;

    //存储动画之前GameObject的位置，复原用
    private Vector2 preMidLabelsPos;
    /// <summary>
    /// The x of these stored positions is also negated as the slide-out target, and
    /// preMidLabelsPos.x is reused as the rest position for passImage and rewardGameObject.
    /// </summary>
    private Vector2 preOverLabelsPos;

    //当前消除Text
    private string deleteTips;

    //屏幕像素转度量坐标
    private float scaleW;
    /// <summary>
    /// Ratio of real screen pixels to the 480x800 design size. For example, a 1080x1920 screen
    /// gives 2.25 and 2.4.
    /// </summary>
    private float scaleH;

    /// <summary>
    /// Row 0 is the bottom of the screen because both the grid-to-screen mapping and the touch
    /// mapping measure y upward from the screen's bottom edge.
    /// </summary>
    private int rowNum = 10;			//共10行星星
    private int colNum = 10;		    //共10列星星  
    /// <summary>
    /// Cell size in design pixels. It is multiplied by scaleW and scaleH wherever a real pixel
    /// position is needed.
    /// </summary>
    private int STAR_WIDTH = 48;		//星星宽高48
    private int STAR_HEIGHT = 48;
    private float designScreenW = 480f;	//界面设计宽480，
    private float designScreenH = 800f;	//界面设计高800

    /// <summary>
    /// Toggled by the sound button. It gates every one-shot effect in this class as well as the
    /// camera's music source.
    /// </summary>
    private bool playMusic = true;//是否播放音乐

    //星星矩阵，初始化的时候创建
    private GameObject[,] starsMatrix;

    //是否正在消除星星
    private bool isBeingDelete;

    /// <summary>
    /// Singleton holding the current score, level, target score, best score and star currency that
    /// the rest of this class reads and writes.
    /// </summary>
    private DataManager dm;

    /// <summary>
    /// Set once when the score first reaches the target, and reset in NextLevel. DeleteLeaveStar
    /// reads it to choose between the next level and the relive panel.
    /// </summary>
    private bool bIsPass;//判断当前关卡是否通过

    /// <summary>
    /// Filled by IsEnded with every star still on the board when no move remains, then used for the
    /// leftover reward count and the final clearing animation.
    /// </summary>
    private ArrayList leaveStarList;//剩余的星星，判断奖励
    /// <summary>
    /// Goes false after the end-of-level reward is shown and true again once a move exists.
    /// GameEnd, which runs after every deletion, therefore shows the reward only once per stuck
    /// board.
    /// </summary>
    private bool isSameLevel = true;       //判断是否属于同一关卡，避免重复奖励

    //当前选中的星星，用来消除
    private Queue<GameObject> selectedList;

    /// <summary>
    /// Starts as oneClick, the first enum value, until ClickModeClicked changes it from the toggle.
    /// </summary>
    private emClickMode clickMode;

    //判断游戏状态
    private emGameState gameState;

    /// <summary>
    /// Armed by OnUseBomb and cleared by GetSelectedList after one use, so each purchase affects
    /// exactly one tap.
    /// </summary>
    private bool useBomb;                           //判断是否炸弹消除

    public string productID;                    //商品ID
    public string orderID;                      //订单ID

    private void Start()
    {
        // These ratios must be set before any call to getPositionByIndex or GetStarByTouch, which
        // both scale design pixels by them.
        scaleW = Screen.width / designScreenW;
        scaleH = Screen.height / designScreenH;

        dm = DataManager.GetInstance();
        dm.curScore = 0;

        selectedList = new Queue<GameObject>();
        // Cells hold null where no star is present. Unity objects destroyed elsewhere also compare
        // equal to null here, which the grid checks rely on.
        starsMatrix = new GameObject[rowNum, colNum];
        isBeingDelete = false;
        currentScoreLabel.text = dm.curScore.ToString();
        starNumlabel.text = dm.Star.ToString();

        // Fills the level and target labels for level 1 before the first game starts.
        SetLevelInfo(1);
        bIsPass = false;
        leaveStarList = new ArrayList();

        //动画之前GameObject保存位置
        preMidLabelsPos = midLabels.GetComponent<RectTransform>().localPosition;
        preOverLabelsPos = overLabels.GetComponent<RectTransform>().localPosition;

        useBomb = false;

        //注册语言变化监听器
        helpPanel.GetComponent<HelpCanvasScript>().onLanguageChange += OnLanguageChange;
        // Creates a handle to an Android Java class by its fully qualified name and calls its
        // static init method.
        AndroidJavaClass cls_UnityHelper = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
        cls_UnityHelper.CallStatic("init",bMObKey);
    }

    // Update is called once per frame
    private void Update()
    {
        //更新星星label
        if (starNumlabel != null)
        {
            // Refreshes the currency label only when the value has changed, since purchases and
            // items can alter it from other handlers.
            if (starNumlabel.text != dm.Star.ToString())
            {
                starNumlabel.text = dm.Star.ToString();
            }
        }

        // Input is taken only outside the menu, while no deletion or spawning coroutine runs, and when
        // the pointer is not over UI. This keeps button taps from also hitting the stars under them.
        if (startMenuPanel.activeSelf == false/*判断是否在菜单界面*/
                && (isBeingDelete == false) && Input.GetMouseButtonDown(0)
                && !EventSystem.current.IsPointerOverGameObject()/*用于判断鼠标是否在ui上*/)
        {
            Vector2 p = Input.mousePosition;
            // Null when the tap falls outside the grid or on an empty cell. Both click modes then
            // ignore the tap.
            GameObject touchedStar = GetStarByTouch(p);
            if (clickMode == emClickMode.oneClick)
            {
                if (touchedStar != null)
                {
                    GetSelectedList(touchedStar);
                    // In one-click mode a single-star group still goes through DeleteSelectedList,
                    // which unselects it instead of scoring it.
                    DeleteSelectedList();
                }
            }
            else if (clickMode == emClickMode.twoClick)
            {
                if (touchedStar != null)
                {
                    // First tap in two-click mode: the group is only enlarged to 1.1 scale, and
                    // its selected flags stay set until it is deleted or replaced.
                    if (selectedList.Count == 0)//第一次触摸星星
                    {
                        GetSelectedList(touchedStar);//获得同样颜色的队列
                        foreach (GameObject item in selectedList)
                        {
                            item.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                        }
                    }
                    else//不是第一次触摸
                    {
                        if (selectedList.Contains(touchedStar))//集合里包含，消除
                        {
                            // Second tap on any member of the highlighted group confirms the
                            // deletion.
                            DeleteSelectedList();
                        }
                        else if (selectedList.Count != 0 && !selectedList.Contains(touchedStar))//在其他颜色上触摸，清除集合
                        {
                            foreach (GameObject item in selectedList)
                            {
                                item.transform.localScale = new Vector3(1f, 1f, 1f);
                                // The selected flag must be cleared as well as the scale, or the
                                // flood fill would later skip these stars as already taken.
                                item.GetComponent<Star>().selected = false;
                            }
                            selectedList.Clear();
                            GetSelectedList(touchedStar);//继续查找该颜色集合
                            foreach (GameObject item in selectedList)
                            {
                                item.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                            }
                        }
                    }
                }
            }
        }
    }

    //初始化星星
    public IEnumerator InitStarsMatrix(float delaySeconds = 0.001f)
    {
        // Blocks taps and matrix compaction while stars are still being spawned.
        isBeingDelete = true;
        for (int i = 0; i < rowNum; ++i)
        {
            for (int j = 0; j < colNum; ++j)
            {
                //创建星星
                int color = UnityEngine.Random.Range(0, starPrefabs.Length);
                GameObject star = GameObject.Instantiate(starPrefabs[color]);
                star.transform.SetParent(this.transform);
                star.GetComponent<Star>().color = color;//星星颜色
                starsMatrix[i, j] = star;

                // Each star starts 5 world units above its cell and gets its target in
                // desPosition; the movement toward it is left to the Star component.
                star.transform.position = getPositionByIndex(i, j) + new Vector2(0, 5);//星星出现动画：y轴加5
                star.GetComponent<Star>().desPosition = getPositionByIndex(i, j);//设置目标位置
                star.GetComponent<Star>().setIndex_ij(i, j);
                star.GetComponent<Star>().updatePosition();

                // WaitForSeconds lasts at least one frame, so the 100 stars appear over at least
                // 100 frames even with the tiny default delay.
                yield return new WaitForSeconds(delaySeconds);
            }
        }
        isBeingDelete = false;
    }

    //刷新物体
    public IEnumerator RefreshStarsMatrix(float delayTime)
    {
        isBeingDelete = true;
        selectedList.Clear();
        // Records which cells were occupied, so the refresh keeps the board's current shape and
        // only recolors existing stars.
        int[,] dirtyArray = new int[rowNum, colNum];
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                if (starsMatrix[i, j])
                {
                    dirtyArray[i, j] = 1;
                    // Destroy takes effect at the end of the frame, but the cell is overwritten
                    // below with a new star anyway.
                    Destroy(starsMatrix[i, j]);
                }
                else
                {
                    dirtyArray[i, j] = 0;
                }
            }
        }

        //创建新的物体
        for (int i = 0; i < rowNum; ++i)
        {
            for (int j = 0; j < colNum; ++j)
            {
                if (dirtyArray[i, j] == 1)
                {
                    //创建星星
                    int color = UnityEngine.Random.Range(0, starPrefabs.Length);
                    GameObject star = GameObject.Instantiate(starPrefabs[color]);

                    //判断创建物体是否为空
                    if (star)
                    {
                        star.transform.SetParent(this.transform);
                        star.GetComponent<Star>().color = color;//星星颜色
                        starsMatrix[i, j] = star;

                        star.transform.position = getPositionByIndex(i, j) + new Vector2(0, 5);//星星出现动画：y轴加5
                        star.GetComponent<Star>().desPosition = getPositionByIndex(i, j);//设置目标位置
                        star.GetComponent<Star>().setIndex_ij(i, j);
                        star.GetComponent<Star>().updatePosition();

                        yield return new WaitForSeconds(delayTime);
                    }
                }
            }
        }
        isBeingDelete = false;
    }

    //根据索引获取星星位置,位置转换
    public Vector2 getPositionByIndex(int i, int j)
    {
        // Returns the world point at the center of cell (i, j). For example, j = 2 with scaleW 1.5
        // gives x = (96 + 24) * 1.5 = 180 screen pixels, and i = 0 with scaleH 2.4 gives y = 24 *
        // 2.4 = 57.6.
        float x = (j * STAR_WIDTH + STAR_WIDTH / 2) * scaleW;
        float y = ((i + 1) * STAR_HEIGHT - STAR_HEIGHT / 2) * scaleH;
        Vector2 centerWP = Camera.main.ScreenToWorldPoint(new Vector2(x, y));
        return centerWP;
    }

    //游戏开始时准备
    void GameStart()
    {
        //游戏准备的时候就create星星，游戏开始时清除之前的星星，防止数据冲突导致游戏异常
        int childCount = transform.childCount;
        // The child count is read once because Destroy is deferred, so the children stay in place
        // while this loop runs.
        for (int i = 0; i < childCount; i++)
        {
            GameObject startChild = transform.GetChild(i).gameObject;
            Destroy(startChild);
        }

        // Removes every child of this transform, which is where all star objects are parented. The
        // matrix cells are overwritten later by InitStarsMatrix.
        gameState = emGameState.GamePlay;//游戏即将开始

        if (playMusic)
        {
            GetComponents<AudioSource>()[2].PlayOneShot(readyClip);
        }

        // The level banner slides in, waits, and slides out. Only then does the interstitial ad
        // run and the new grid start spawning, so the board stays empty during the banner.
        LeanTween.moveLocalX(midLabels, Vector3.zero.x, 1f).setDelay(.5f).setOnComplete(() =>
        {   
            LeanTween.moveLocalX(midLabels, -preMidLabelsPos.x, 1f).setDelay(.8f).setOnComplete(() =>
            {
                midLabels.transform.localPosition = preMidLabelsPos;
                GetComponent<AdsManager>().ShowInterstitialAds(true);
                StartCoroutine(InitStarsMatrix());
            });
        });
    }

    //根据点击位置，返回星星GameObject，
    public GameObject GetStarByTouch(Vector2 p)
    {
        // Reverses getPositionByIndex by dividing the raw pixel position by the scaled cell size.
        // For example, y = 100 with scaleH 1.6 gives 100 / 76.8 = 1.3, which truncates to row 1.
        int i = (int)(p.y / (STAR_HEIGHT * scaleH));

        int j = (int)(p.x / (STAR_WIDTH * scaleW));
        //判断索引是否越界：半路触摸
        if ((i >= 0 && i < rowNum) && (j >= 0 && j < colNum) && starsMatrix[i, j] != null)
        {

            return starsMatrix[i, j];
        }
        return null;
    }

    //从某个星星出发,查找一批相同颜色的星星存入队列
    private void GetSelectedList(GameObject s)
    {
        // Any previous group is dropped here, but its selected flags are not touched, so callers
        // must clear them first when replacing a highlight.
        selectedList.Clear();
        //炸弹消除
        if (useBomb)
        {
            // Bomb mode ignores color and collects up to nine stars: the touched cell and its
            // eight neighbors, skipping off-grid or empty cells.
            int i = s.GetComponent<Star>().GetIndexI();
            int j = s.GetComponent<Star>().GetIndexJ();

            if (i >= 0 && i < rowNum && j >= 0 && j < colNum)
            {
                if (starsMatrix[i, j])
                {
                    //炸中间的
                    starsMatrix[i, j].GetComponent<Star>().selected = true;
                    selectedList.Enqueue(starsMatrix[i, j]);
                }
            }
            if (i - 1 >= 0 && starsMatrix[(i - 1), j])
            {
                //上
                starsMatrix[(i - 1), j].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i - 1), j]);
            }
            if (i + 1 < rowNum && starsMatrix[(i + 1), j])
            {
                //下
                starsMatrix[(i + 1), j].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i + 1), j]);
            }

            if (j - 1 >= 0 && starsMatrix[i, (j - 1)])
            {
                //左
                starsMatrix[i, (j - 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[i, (j - 1)]);
            }
            if (j + 1 < colNum && starsMatrix[i, (j + 1)])
            {
                //右
                starsMatrix[i, (j + 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[i, (j + 1)]);
            }
            //下面4个
            if (j - 1 >= 0 && i - 1 >= 0 && starsMatrix[(i - 1), (j - 1)])
            {
                //右上
                starsMatrix[(i - 1), (j - 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i - 1), (j - 1)]);
            }
            if (j + 1 < colNum && i - 1 >= 0 && starsMatrix[(i - 1), (j + 1)])
            {
                starsMatrix[(i - 1), (j + 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i - 1), (j + 1)]);
            }
            if (j - 1 >= 0 && i + 1 < rowNum && starsMatrix[(i + 1), (j - 1)])
            {
                starsMatrix[(i + 1), (j - 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i + 1), (j - 1)]);
            }
            if (j + 1 < colNum && i + 1 < rowNum && starsMatrix[(i + 1), (j + 1)])
            {
                starsMatrix[(i + 1), (j + 1)].GetComponent<Star>().selected = true;
                selectedList.Enqueue(starsMatrix[(i + 1), (j + 1)]);
            }

            // The bomb is consumed even if it caught only a few stars.
            useBomb = false;
        }
        //一般消除
        else
        {
            // Breadth-first flood fill over the four row and column neighbors with the same color.
            // A star may be queued more than once before it is marked, but the selected check at
            // dequeue adds each star to selectedList only once.
            Queue<GameObject> queue = new Queue<GameObject>();

            queue.Enqueue(s);//把已选中的星星放入队列selectedList
            while (queue.Count > 0)
            {
                GameObject star = queue.Dequeue();
                GameObject s1 = null;
                int i = star.GetComponent<Star>().GetIndexI();
                int j = star.GetComponent<Star>().GetIndexJ();
                //右：判断(i,j),(i+1,j)是否一致
                if (i + 1 < rowNum)
                {
                    s1 = starsMatrix[i + 1, j];
                    //索引(i+1,j)不越界,该星星不为空，且未selected，且color相同
                    if (s1 && !s1.GetComponent<Star>().selected && s1.GetComponent<Star>().color == star.GetComponent<Star>().color)
                    {
                        queue.Enqueue(starsMatrix[i + 1, j]);
                    }
                }
                //左：判断(i,j),(i-1,j)是否一致
                if (i - 1 >= 0)
                {
                    s1 = starsMatrix[i - 1, j];
                    if (s1 && !s1.GetComponent<Star>().selected && s1.GetComponent<Star>().color == star.GetComponent<Star>().color)
                    {
                        queue.Enqueue(starsMatrix[i - 1, j]);
                    }
                }
                //上：判断(i,j),(i,j-1)是否一致
                if (j - 1 >= 0)
                {
                    s1 = starsMatrix[i, j - 1];
                    if (s1 && !s1.GetComponent<Star>().selected && s1.GetComponent<Star>().color == star.GetComponent<Star>().color)
                    {
                        queue.Enqueue(starsMatrix[i, j - 1]);
                    }
                }
                //下：判断(i,j),(i,j+1)是否一致
                if (j + 1 < colNum)
                {
                    s1 = starsMatrix[i, j + 1];
                    if (s1 && !s1.GetComponent<Star>().selected && s1.GetComponent<Star>().color == star.GetComponent<Star>().color)
                    {
                        queue.Enqueue(starsMatrix[i, j + 1]);
                    }
                }
                // Marking happens on dequeue, so a star reached through two paths is processed
                // twice, yet it is only added once.
                if (!star.GetComponent<Star>().selected)
                {
                    star.GetComponent<Star>().selected = true;
                    selectedList.Enqueue(star);
                }
            }
        }
    }

    //删除星星
    private void DeleteSelectedList()
    {
        // Deletion runs as a coroutine so stars can be removed one by one with effects and pauses
        // between them.
        StartCoroutine(DeleteDelay());
    }

    //判断通关
    private void CheckPass()
    {
        // Compares the running score with the level target from DataManager. The bIsPass guard
        // plays the pass banner only once per level.
        if (dm.curScore >= dm.curNeedScore && !bIsPass)
        {
            bIsPass = true;

            LeanTween.moveLocalX(passImage, Vector3.zero.x, .8f).setDelay(.01f).setOnComplete(() =>
            {
                LeanTween.moveLocalX(passImage, -preMidLabelsPos.x, .8f).setDelay(.8f).setOnComplete(() =>
                {
                    //动画完成，复原位置
                    passImage.transform.localPosition = new Vector2(preMidLabelsPos.x, passImage.transform.localPosition.y);
                });
            });
        }
    }

    //整理矩阵：动画  
    private void adjustMatrix()
    {
        // Skipped while a coroutine is changing the grid, because moving indices mid-operation
        // would desynchronize the matrix and the star objects.
        if (isBeingDelete == false)
        {
            // First pass applies gravity toward row 0 in each column. For example, with stars at
            // rows 0, 3 and 4 and gaps at 1 and 2, at i = 1 extraHeight becomes 2, and rows 3 and
            // 4 move down to 1 and 2.
            for (int i = 0; i <= rowNum - 1; ++i)
            {
                for (int j = colNum - 1; j >= 0; --j)
                {
                    //当前(i,j)点星星为NULL？
                    if (starsMatrix[i, j] == null)
                    {
                        //该点下面的空格纵列数
                        int k = i;
                        int extraHeight = 0;
                        while (starsMatrix[k, j] == null)
                        {
                            extraHeight++;
                            k++;
                            // Stops at the top row so an empty run reaching the top edge does not
                            // index past the grid.
                            if (k > rowNum - 1)
                            {
                                break;
                            }
                        }

                        // Every star above the gap drops by the same amount, so their relative
                        // order within the column is kept.
                        for (int m = i + extraHeight; m <= rowNum - 1; ++m)
                        {
                            if (starsMatrix[m, j] == null)
                            {
                                continue;
                            }
                            GameObject s1 = starsMatrix[m, j];
                            starsMatrix[m - extraHeight, j] = s1;
                            // The star's stored index, the matrix cell and its target position
                            // must all be updated together. The flood fill and bomb read the
                            // index, and the grid checks read the matrix.
                            s1.GetComponent<Star>().setIndex_ij(m - extraHeight, j);
                            s1.GetComponent<Star>().desPosition = getPositionByIndex(m - extraHeight, j);
                            s1.GetComponent<Star>().updatePosition();
                            starsMatrix[m, j] = null;
                        }
                    }
                }
            }

            //处理左移
            for (int j = 0; j < colNum; ++j)
            {
                // After gravity a column is empty exactly when its bottom cell is empty, so only
                // row 0 is tested. For example, if columns 2 and 3 are empty, extraWidth is 2 and
                // column 4 moves to column 2.
                if (starsMatrix[0, j] == null)
                {
                    //查找该列右边的空列数
                    int extraWidth = 0;
                    int k = j;
                    while (starsMatrix[0, k] == null)
                    {
                        extraWidth++;
                        k++;
                        if (k > colNum - 1)
                        {
                            break;
                        }
                    }

                    for (int i = 0; i < rowNum; ++i)
                    {
                        // Shifts every later column left by the width of the empty run across all
                        // rows, closing the horizontal gap.
                        for (int m = j + extraWidth; m < colNum; ++m)
                        {
                            if (starsMatrix[i, m] == null)
                            {
                                continue;
                            }
                            GameObject s1 = starsMatrix[i, m];
                            starsMatrix[i, m - extraWidth] = s1;
                            s1.GetComponent<Star>().setIndex_ij(i, m - extraWidth);
                            s1.GetComponent<Star>().desPosition = getPositionByIndex(i, m - extraWidth);//动画
                            s1.GetComponent<Star>().updatePosition();
                            starsMatrix[i, m] = null;
                        }
                    }
                }
            }
        }
    }

    #region 协程

    private IEnumerator DelayTimes(float t)
    {
        yield return new WaitForSeconds(t);
    }

    //判断结束无路可走
    private bool IsEnded()
    {
        // Returns false at the first star that shares a color with a row or column neighbor.
        // Otherwise it returns true with every remaining star in leaveStarList, and an empty board
        // also returns true with an empty list.
        leaveStarList.Clear();

        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                if (starsMatrix[i, j] == null)
                {
                    continue;
                }
                int currColor = starsMatrix[i, j].GetComponent<Star>().color;
                //检查上方
                if (i - 1 >= 0 && starsMatrix[i - 1, j] != null && starsMatrix[i - 1, j].GetComponent<Star>().color == currColor)
                {
                    return false;
                }
                //检查下方
                if (i + 1 < rowNum && starsMatrix[i + 1, j] != null && starsMatrix[i + 1, j].GetComponent<Star>().color == currColor)
                {
                    return false;
                }
                //检查左方
                if (j - 1 >= 0 && starsMatrix[i, j - 1] != null && starsMatrix[i, j - 1].GetComponent<Star>().color == currColor)
                {
                    return false;
                }
                //检查右方
                if (j + 1 < colNum && starsMatrix[i, j + 1] != null && starsMatrix[i, j + 1].GetComponent<Star>().color == currColor)
                {
                    return false;
                }
                // A star is added only after its own neighbor checks pass, so an early return
                // leaves this list incomplete. Only a true result should be trusted to have filled
                // it.
                leaveStarList.Add(starsMatrix[i, j]);
            }
        }
        return true;
    }

    //延时剧情
    private IEnumerator DeleteDelay()
    {
        //获得消除的数量
        int count = selectedList.Count;
        // Groups of one are never scored. The else branch unselects and restores them instead.
        if (count > 1)
        {
            // A running fade is canceled so the new tip starts fully opaque instead of continuing
            // the old fade.
            if (LeanTween.isTweening(deleteTipsLabel.gameObject))
            {
                LeanTween.cancel(deleteTipsLabel.gameObject);
            }
            deleteTipsLabel.color = new Color32(255, 255, 255, 255);
            // Group score is (10 + (n - 2) * 5) * n. For example, n = 2 gives 20, n = 5 gives 25 *
            // 5 = 125, and n = 10 gives 50 * 10 = 500.
            int getScore = (10 + (count - 2) * 5) * count;
            //消除星星>1显示提示
            deleteTips = LTLocalization.GetText("lianji") + "X" + count + " " + LTLocalization.GetText("jiangli") + "+" + getScore;
            deleteTipsLabel.text = deleteTips;//设置提示
            dm.curScore += getScore;//原来的分数，加上奖励分数
            currentScoreLabel.text = dm.curScore.ToString();//更新顶部分数显示

            LeanTween.alphaText(deleteTipsLabel.rectTransform, 0f, 3f);

            // Set only after scoring, and it stays set through the timed removal loop below so
            // taps and compaction wait for it.
            isBeingDelete = true;

            //comb音效和基础图片
            if (count >= 5)
            {
                if (playMusic)
                {
                    GetComponents<AudioSource>()[0].PlayOneShot(comb1Clip);
                }
                //图片动画
                if (count >= 5 && count <= 7)
                {
                    comboImage.sprite = comboes[0];
                    comboImage.SetNativeSize();
                }
                else if (count > 7 && count <= 9)
                {
                    comboImage.sprite = comboes[1];
                    comboImage.SetNativeSize();
                }
                else
                {
                    comboImage.sprite = comboes[2];
                    comboImage.SetNativeSize();
                }

                if (LeanTween.isTweening(comboImage.gameObject))
                {
                    LeanTween.cancel(comboImage.gameObject);
                }

                comboImage.color = new Color32(255, 255, 255, 255);
                LeanTween.alpha(comboImage.rectTransform, 0f, 2f);
            }

            //开始逐步消除选中星星
            for (int i = 0; i < count; i++)
            {
                // The queue is drained by dequeuing exactly the count read at the start, which
                // empties it for the next selection.
                GameObject s = selectedList.Dequeue();

                //星星消失特效
                GameObject starParticle = Instantiate(starEffectPrefab, new Vector3(s.transform.position.x, s.transform.position.y, 0), Quaternion.identity);
                ParticleSystem[] particles = starParticle.GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < particles.Length; j++)
                {
                    var main = particles[j].main;
                    // Particles are tinted from the star's color index before the star is
                    // destroyed, because GetColor reads its Star component.
                    main.startColor = GetColor(s);
                }
                //填冲音效
                if (playMusic)
                {
                    GetComponents<AudioSource>()[1].PlayOneShot(deleteClip);
                }

                //星星消失
                Destroy(s);

                //播放--特效消失
                for (int j = 0; j < particles.Length; j++)
                {
                    particles[j].Play();
                }
                // A 0.05 second pause between stars turns the removal into a sequence instead of
                // one burst.
                yield return new WaitForSeconds(0.05f);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                GameObject s = selectedList.Dequeue();
                s.GetComponent<Star>().selected = false;
                s.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            selectedList.Clear();
        }

        // Cleared before compaction because adjustMatrix does nothing while this flag is set.
        isBeingDelete = false;
        //判断是否通关
        CheckPass();
        //矩阵调整
        adjustMatrix();
        //判断是否结束
        GameEnd();
    }

    //获取星星颜色
    private Color GetColor(GameObject s)
    {
        // Maps a star's color index to the start color of its particle effect. Any index outside 0
        // to 4 falls back to white.
        int colorNum = s.GetComponent<Star>().color;
        Color color = new Color();
        switch (colorNum)
        {
            case 0:
                color = new Color32(84, 203, 254, 255);
                break;
            case 1:
                color = new Color32(132, 226, 111, 255);
                break;
            case 2:
                color = new Color32(253, 234, 84, 255);
                break;
            case 3:
                color = new Color32(138, 43, 226, 255);
                break;
            case 4:
                color = new Color32(253, 80, 126, 255);
                break;
            default:
                color = Color.white;
                break;
        }
        return color;
    }
    #endregion 协程

    #region Unity界面交互
    //暂停按钮
    public void OnPauseButtonClicked()
    {
        helpPanel.SetActive(true);
    }

    //声音按钮
    public void OnSoundButtonClicked()
    {
        // Only the camera's looping music is started or stopped here. One-shot effects check
        // playMusic when they play.
        playMusic = !playMusic;
        AudioSource musicComponent = Camera.main.GetComponent<AudioSource>();
        if (playMusic)
        {
            if (!musicComponent.isPlaying)
            {
                musicComponent.Play();
            }
        }
        else
        {
            if (musicComponent.isPlaying)
            {
                musicComponent.Stop();
            }
        }
    }

    //点击模式选择
    public void ClickModeClicked(GameObject gb)
    {
        // The toggle being on selects one-click mode, and off selects two-click mode.
        if (gb.GetComponent<Toggle>().isOn == true)
        {
            clickMode = emClickMode.oneClick;
        }
        else
        {
            clickMode = emClickMode.twoClick;
        }
    }
    #endregion Unity界面交互

    //从设计档读取
    private void SetLevelInfo(int level)
    {
        // DataManager sets the current level and its target score, and the labels below read them
        // back.
        dm.SetCurLevel(level);  //从设计档读取

        midLevelLabel.text = LTLocalization.GetText("guanqia") + "：" + dm.curLevel;
        midTargetLabel.text = LTLocalization.GetText("mubiao") + "：" + dm.curNeedScore;

        topLevelLabel.text = LTLocalization.GetText("guanqia") + "：" + dm.curLevel;
        topTargetLabel.text = LTLocalization.GetText("mubiao") + "：" + dm.curNeedScore;

        highestScoreLabel.text = LTLocalization.GetText("zuigaofen") + "：" + dm.historyHighestScore.ToString();
    }

	//结算界面显示和奖励
    private void RewardShow()
    {
        //设置显示文本
        int leaveStarNum = leaveStarList.Count;
        endLeaveNumLabel.text = LTLocalization.GetText("shengyu") + "  " + leaveStarNum.ToString();//剩余星星label
        // The leftover reward comes from DataManager based on how many stars remain. It is added
        // to the score before the pass check, so it can push a level over its target.
        int rewardScore = dm.GetReward(leaveStarNum);
        rewardNumLabel.text = LTLocalization.GetText("jiangli") + "  " + rewardScore.ToString();//奖励Label

        dm.curScore += rewardScore;
        currentScoreLabel.text = dm.curScore.ToString();

        // The tally animation starts only after the reward panel has slid in.
        LeanTween.moveX(rewardGameObject.GetComponent<RectTransform>(), Vector3.zero.x, .8f).setDelay(.01f).setOnComplete(() =>
        {
            StartCoroutine(DeleteLeaveStar());
        });
        // Runs right away, before the tally animation ends, so bIsPass is settled by the time
        // DeleteLeaveStar chooses the next step.
        CheckPass();
    }

    //通关或者复活后的，游戏状态切换
    IEnumerator DeleteLeaveStar()
    {
        // The reward is recomputed from the same count as in RewardShow, and the label counts down
        // from it as the stars vanish.
        int count = leaveStarList.Count;
        int allReward = dm.GetReward(count);
        int stepScore = 0;

        if (count != 0)//剩余星星为零时，处理除零操作
        {
            // Integer division. If GetReward returned 100 for 3 stars, the step would be 33 and
            // the label would show 67, 34 and then 1.
            stepScore = allReward / count;
        }
        else
        {
            stepScore = allReward;
        }

        // Iterates from the last collected star back to the first.
        for (int i = count - 1; i >= 0; i--)
        {
            GameObject s = leaveStarList[i] as GameObject;
            if (s)
            {
                //粒子效果starEffectPrefab
                GameObject starParticle = Instantiate(starEffectPrefab, new Vector3(s.transform.position.x, s.transform.position.y, 0), Quaternion.identity);
                foreach (var item in starParticle.GetComponentsInChildren<ParticleSystem>())
                {
                    var main = item.main;
                    main.startColor = GetColor(s);
                    item.Play();
                }
            }
            //音效
            if (playMusic)
            {
                GetComponents<AudioSource>()[1].PlayOneShot(deleteClip);
            }
            // Removes the object at once. The matrix cell still holds the destroyed reference,
            // which then compares equal to null in the grid checks.
            DestroyImmediate(s);

            allReward -= stepScore;
            rewardNumLabel.text = LTLocalization.GetText("jiangli") + "  " + allReward.ToString();
            yield return new WaitForSeconds(0.1f);
        }

        // After the panel slides out, a passed level continues to the next one with the score
        // kept, and a failed level opens the relive panel.
        LeanTween.moveLocalX(rewardGameObject, -preMidLabelsPos.x, .1f).setDelay(.2f).setOnComplete(() =>
        {
            //轮完后结束 游戏状态
            rewardGameObject.transform.localPosition = new Vector2(preMidLabelsPos.x, rewardGameObject.transform.localPosition.y);
            if (bIsPass)
            {
                gameState = emGameState.GameEnd;
                NextLevel();
            }
            else
            {
                gameState = emGameState.GameRelive;
                GameRelive();
            }
        });
    }

    //判断本关是否结束
    private void GameEnd()
    {
        // Runs after every deletion. The isSameLevel flag stops a board that stays stuck from
        // triggering the reward more than once.
        if (IsEnded())
        {
            if (isSameLevel)
            {
                RewardShow();
                isSameLevel = false;
            }
        }
        else
        {
            isSameLevel = true;
        }
    }

    #region 流程处理

    //下一关
    private void NextLevel()
    {
        // The best score is saved only when the running score beats the stored value. The running
        // score carries over to the next level.
        int highestScore = dm.ReadHighestScore();
        if (dm.curScore > highestScore)
        {
            dm.historyHighestScore = dm.curScore;
            dm.SaveHighestScore();
        }

        // The level number is advanced before GameStart clears the board and replays the level
        // banner.
        SetLevelInfo(dm.curLevel + 1);
        bIsPass = false;
        GameStart();
    }

    //复活交互
    void GameRelive()
    {
        mainUi.SetActive(false);
        relivePanel.SetActive(true);
    }

    //重新加载场景
    void GameOver()
    {
        // Reloads the current scene, which rebuilds this object and all its state from scratch.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    //重新玩游戏
    public void Restart()
    {
        // Resets score, level, selection and matrix, then returns to the start menu. Old star
        // objects are removed by GameStart when the next game begins.
        mainUi.SetActive(false);
        dm = DataManager.GetInstance();
        dm.curScore = 0;

        selectedList = new Queue<GameObject>();
        starsMatrix = new GameObject[rowNum, colNum];
        isBeingDelete = false;
        currentScoreLabel.text = dm.curScore.ToString();

        SetLevelInfo(1);
        bIsPass = false;
        leaveStarList = new ArrayList();

        relivePanel.SetActive(false);
        startMenuPanel.SetActive(true);
    }

    #endregion 流程处理
    #region UIButton处理过程

    //开始游戏(UIbutton)
    public void OnStartButton()
    {
        startMenuPanel.SetActive(false);
        mainUi.SetActive(true);
        GameStart();
    }

    //商场界面
    public void OnShopButton()
    {
        // Each panel handler checks that the panel reference exists before toggling it.
        if (shopPanel)
        {
            shopPanel.SetActive(true);
        }
    }
    public void OnShopPanelClose()
    {
        if (shopPanel)
        {
            if (shopPanel.activeSelf)
            {
                shopPanel.SetActive(false);
            }
        }
    }

    //规则界面
    public void OnHelpButton()
    {
        if (helpPanel)
        {
            helpPanel.SetActive(true);
        }
    }
    public void OnHelpPanelClose()
    {
        if (helpPanel)
        {
            if (helpPanel.activeSelf)
            {
                helpPanel.SetActive(false);
            }
        }
    }

    //礼物界面
    public void OnGiftButton()
    {
        if (giftPanel)
        {
            giftPanel.SetActive(true);
        }
    }
    public void OnGiftPanelClose()
    {
        if (giftPanel)
        {
            if (giftPanel.activeSelf)
            {
                giftPanel.SetActive(false);
            }
        }
    }

    //关闭复活，显示Game结束场景
    public void OnReviveClose()
    {
        relivePanel.SetActive(false);
        mainUi.SetActive(true);

        // The game-over banner slides in and out, and then the scene reloads.
        LeanTween.moveLocalX(overLabels, Vector3.zero.x, 1f).setDelay(.5f).setOnComplete(() =>
        {
            LeanTween.moveLocalX(overLabels, -preOverLabelsPos.x, 1f).setDelay(.8f).setOnComplete(() =>
            {
                overLabels.transform.localPosition = preOverLabelsPos;
                GameOver();
            });
        });
    }

    //继续游戏
    public void OnReviveJiXuTongGuan()
    {
        // Spending the revive price advances to the next level through RealRevive, even though the
        // target was not reached. Without enough stars the gift panel opens instead.
        if (dm.Star >= DataManager.snRevivePrice)
        {
            dm.Star -= DataManager.snRevivePrice;
            RealRevive();
        }
        else
        {
            if (giftPanel)
            {
                if (!giftPanel.activeSelf)
                {
                    giftPanel.SetActive(true);
                }
            }
        }
    }

    //真正复活
    public void RealRevive()
    {
        mainUi.SetActive(true);
        relivePanel.SetActive(false);
        // Goes through NextLevel, so the high score check runs and the level number increases.
        NextLevel();
    }

    //使用炸弹道具
    public void OnUseBomb()
    {
        // Refused when no move remains or a bomb is already armed, so one purchase arms at most
        // one bomb.
        if (IsEnded())
        {
            return;
        }
        if (useBomb)
        {
            return;
        }
        if (dm.Star >= DataManager.snBombUnitPrice)
        {
            dm.Star -= DataManager.snBombUnitPrice;
            useBomb = true;
        }
        else
        {
            if (giftPanel)
            {
                if (!giftPanel.activeSelf)
                {
                    giftPanel.SetActive(true);
                }
            }
        }
    }

    //刷新道具
    public void OnUseRefresh()
    {
        // Refused while a grid coroutine is running or when the board has no move left.
        if (IsEnded() || isBeingDelete)
        {
            return;
        }
        if (dm.Star >= DataManager.snRefreshUnitPrice)
        {
            dm.Star -= DataManager.snRefreshUnitPrice;
            // Refresh cost is deducted before the coroutine starts.
            StartCoroutine(RefreshStarsMatrix(0.001f));
        }
        else
        {
            if (giftPanel)
            {
                if (!giftPanel.activeSelf)
                {
                    giftPanel.SetActive(true);
                }
            }
        }
    }

    //返回choose界面
    public void OnExitToMenu()
    {
        // From the start menu this closes the help panel. During play it reloads the scene.
        if (startMenuPanel.activeSelf)
        {
            //返回关闭规则界面
            OnHelpPanelClose();
        }
        else
        {
            //返回切换首界面
            GameOver();
        }
    }

    //切换语言之后，更新Text
    public void OnLanguageChange(object sender, EventArgs e)
    {
        SetLevelInfo(dm.curLevel);
    }

    #endregion 处理过程

    #region 商城界面
    public void OnClickBuyStar(string productid)
    {
        productID = productid;
        float price = 0.0f;
        String name = null;
        // Maps a product id to a price and a display name. An unlisted id leaves price at 0 and
        // name null, and the pay call is still made.
        switch (productid)
        {
            // Consumables
          case "com.lanvitix.mcxxl.20star":
            price = 4;
                name = "20个星星";
                break;

          case "com.lanvitix.mcxxl.50star":
            price = 8;
            name = "50个星星";
            break;

          case "com.lanvitix.mcxxl.70star":
            price = 12;
            name = "70个星星";
            break;

          case "com.lanvitix.mcxxl.100star":
            price = 16;
            name = "100个星星";
            break;

          case "com.lanvitix.mcxxl.150star":
            price = 20;
            name = "150个星星";
            break;

          case "com.lanvitix.mcxxl.200star":
            price = 20;
            name = "200个星星";
                break;
        }
        print("支付宝支付");
        AndroidJavaClass cls_UnityHelper = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
        // The native pay method receives the product id, display name, price as text, a literal
        // "0" and the literal "GameManager".
        cls_UnityHelper.CallStatic("pay", productid, name, price.ToString(), "0", "GameManager");
    }

    public void OnClickStarInfoBtn()
    {
        if (shopPanel)
        {
            if (!shopPanel.activeSelf)
            {
                shopPanel.SetActive(true);
            }
        }
    }

    #endregion 商城界面

    #region 数据内容
    //点击方式
    private enum emClickMode
    {
        oneClick,//点击即消除
        twoClick	//第一次选择点加粗，第二次删除
    };

    //游戏状态
    private enum emGameState
    {
        GameReady,	//游戏准备
        GamePlay,	//游戏进行中
        GameEnd,		//游戏通关
        /// <summary>
        /// Set when a level ends below its target score, just before the relive panel is shown.
        /// </summary>
        GameRelive,
        GameOver		//游戏结束
    };	

    #endregion 数据内容
}
