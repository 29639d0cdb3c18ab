using UnityEngine;

public class OutFitSafeArea : MonoBehaviour
{
    /// <summary>
    /// Margins in pixels on each screen edge.
    /// </summary>
    private struct SafeArea
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }


    private RectTransform _selfRect;

    // Start is called before the first frame update
    void Start()
    {
        _selfRect = GetComponent<RectTransform>();
        Rect safe = Screen.safeArea;
        SafeArea area = new SafeArea
        {
            left = (int)safe.x,
            bottom = (int)safe.y,
            right = Screen.width - (int)safe.xMax,
            top = Screen.height - (int)safe.yMax
        };
        // Insets this rect by the screen's margins, so the panel stays clear of a notch.
        _selfRect.offsetMin = new Vector2(area.left, area.bottom);
        _selfRect.offsetMax = new Vector2(-area.right, -area.top);
    }
}
