/*
 * Snaps a level-page scroll view to one of ten page positions on its Scrollbar. OnPointerUp, the
 * arrow buttons and RefreshPanel each set only mTargetValue and raise mNeedMove. Update then eases
 * the scrollbar there with SmoothDamp and clears the flag on arrival. currentPage drives the
 * "page/total" label, whose total comes from Data.GetLvPages.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderControl : MonoBehaviour
{
    #region 初始化
    //ScrollBar的引用
    public Scrollbar m_Scrollbar;
    //ScrollRect的引用
    public ScrollRect m_ScrollRect;
    #endregion
    //是否需要移动
    public static bool mNeedMove = false;
    //最终调整到的值
   
    public Text txtPages;
    /// <summary>
    /// Scrollbar value from 0 to 1 that Update eases toward; page n sits near (n - 1) / 9.
    /// </summary>
    private float mTargetValue;
    //调整速度
    private const float MOVE_SPEED = 1f;
    //平滑时间
    private const float SMOOTH_TIME = 0.2f;
    //当前调整速度
    private float mMoveSpeed;
    private Data data;
    private int currentPage;
    public GameObject lvPanel;
    private CanvasGroup canvasGroup;
    private GameObject[] items;
    private Rigidbody rig;
    private bool isSleep = true;
    private bool isActive = true;
    public void OnPointerDown()
    {
        // Clears the move flag so that Update stops steering while the user drags.
        mNeedMove = false;
    }

    public void OnPointerUp()
    {
        isSleep = true;
        //根据ScrollRect.OnEndDrag(PointerEventData eventData) 抬起时的ScrollBar值判断调整方向
        if (m_Scrollbar.value <= 0.055f)
        {
            mTargetValue = 0f;
            currentPage = 1;
        }
        else if (m_Scrollbar.value <= 0.165f)
        {
            mTargetValue = 0.111f;
            currentPage = 2;
        }
        else if (m_Scrollbar.value <= 0.275f)
        {
            mTargetValue = 0.222f;
            currentPage = 3;
        }
        else if (m_Scrollbar.value <= 0.385f)
        {
            mTargetValue = 0.333f;
            currentPage = 4;

        }
        else if (m_Scrollbar.value <= 0.495f)
        {
            mTargetValue = 0.444f;
            currentPage = 5;
        }
        else if (m_Scrollbar.value <= 0.605f)
        {
            mTargetValue = 0.555f;
            currentPage = 6;
        }
        else if (m_Scrollbar.value <= 0.715f)
        {
            mTargetValue = 0.666f;
            currentPage = 7;
        }
        else if (m_Scrollbar.value <= 0.825f)
        {
            mTargetValue = 0.777f;
            currentPage = 8;
        }
        else if (m_Scrollbar.value <= 0.935f)
        {
            mTargetValue = 0.888f;
            currentPage = 9;
        }
        else
        {
            mTargetValue = 1f;
            currentPage = 10;
        }
        txtPages.text = currentPage + "/" + data.GetLvPages();
        mNeedMove = true;
        print("抬起");
        // SmoothDamp keeps its speed in mMoveSpeed between frames, so it is reset here for each
        // new glide to start from rest.
        mMoveSpeed = 0f;
    }

    public void OnV2Change()
    {
        
    }
    private void Start()
    {
        items = GameObject.FindGameObjectsWithTag("LvItem");
        // Expects a Rigidbody on the first child of this object's first child.
        rig = transform.GetChild(0).GetChild(0).GetComponent<Rigidbody>();
        canvasGroup = lvPanel.GetComponent<CanvasGroup>();
        // data must be set before RefreshPanel runs, because RefreshPanel reads maxPassLv and
        // GetLvPages through it; calling RefreshPanel before Start would hit a null data.
        data = DataManager.GetInstance().GameData;
        RefreshPanel();
    }
    private void OnEnable()
    {
       
    }
    public void RefreshPanel()
    {
        // The ceiling of maxPassLv / 15 picks the page that holds the furthest level. 16 gives
        // page 2 and target 0.1111, and 15 gives page 1. 0 gives page 0, which OnButtonClick logs
        // as an error.
        if (data.maxPassLv % 15 == 0)
        {
            currentPage = data.maxPassLv / 15;
        }
        else
        {
            currentPage = data.maxPassLv / 15 + 1;
        }
        OnButtonClick(currentPage);
        txtPages.text = currentPage + "/" + data.GetLvPages();
    }
    private void ActivePage(int currentPage)
    {
        // The page is recomputed from the current scrollbar value, but the label then shows the
        // argument instead, so the label and currentPage can differ.
        OnPointerUp();
        txtPages.text = currentPage + "/" + data.GetLvPages();
    }
    //测试点击事件
    void OnButtonClick(int value)
    {
        // Values outside 1 to 10 log an error, leave mTargetValue as it was and still set
        // mNeedMove.
        switch (value)
        {
            case 1:
                mTargetValue = 0f;
                break;
            case 2:
                mTargetValue = 0.1111f;
                break;
            case 3:
                mTargetValue = 0.2222f;
                break;
            case 4:
                mTargetValue = 0.3333f;
                break;
            case 5:
                mTargetValue = 0.4444f;
                break;
            case 6:
                mTargetValue = 0.5555f;
                break;
            case 7:
                mTargetValue = 0.6666f;
                break;
            case 8:
                mTargetValue = 0.7777f;
                break;
            case 9:
                mTargetValue = 0.8888f;
                break;
            case 10:
                mTargetValue = 1f;
                break;
            default:
                Debug.LogError("!!!!!");
                break;
        }

        mNeedMove = true;
    }
    public void OnLeftButtonClick(bool isLeft)
    {
        isSleep = true;
        // Clamped to 1 through 10; ten pages match GetLvPages for the default MaxLv of 150.
        if (isLeft)
        {
            currentPage -- ;
            if(currentPage < 1)
            {
                currentPage = 1;
            }
        }
        else
        {
            currentPage++;
            if (currentPage >10)
            {
                currentPage = 10;
            }
        }
        txtPages.text = currentPage + "/" + data.GetLvPages();
        switch (currentPage)
        {
            case 1:
                mTargetValue = 0f;
                break;
            case 2:
                mTargetValue = 0.11f;
                break;
            case 3:
                mTargetValue = 0.22f;
                break;
            case 4:
                mTargetValue = 0.33f;
                break;
            case 5:
                mTargetValue = 0.44f;
                break;
            case 6:
                mTargetValue = 0.55f;
                break;
            case 7:
                mTargetValue = 0.66f;
                break;
            case 8:
                mTargetValue = 0.77f;
                break;
            case 9:
                mTargetValue = 0.88f;
                break;
            case 10:
                mTargetValue = 1f;
                break;
            default:
                Debug.LogError("!!!!!");
                break;
        }

        mNeedMove = true;
    }
    void Update()
    {
        if (mNeedMove)
        {
            //默认调整到第一个按钮的位置（有个buffer 0.01f）
            //而且float之间的比较不能简单的用 ==，要用插值的方式判断他们是否相等
            if (Mathf.Abs(m_Scrollbar.value - mTargetValue) < 0.01f)
            {
                // Writing the exact target ends the glide without SmoothDamp's slow approach to
                // the final value.
                m_Scrollbar.value = mTargetValue;
                mNeedMove = false;
            }
            else
            {
                m_Scrollbar.value = Mathf.SmoothDamp(m_Scrollbar.value, mTargetValue, ref mMoveSpeed, SMOOTH_TIME);
            }

        }


    }
}
