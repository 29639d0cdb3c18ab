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
       
    }
}
