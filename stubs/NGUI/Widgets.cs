// Stand-in for the NGUI widgets (not NGUI itself): plain components that hold what they would show
// and draw nothing.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIButtonColor : MonoBehaviour { }

public class TweenColor : MonoBehaviour { }
