using UnityEngine;

/// <summary>
/// Shows how many soldiers of one type were just bought.
/// </summary>
public class CountBuyManager : MonoBehaviour
{
    public void SetCountPlus(int count)
    {
        GetComponent<UILabel>().text = "+" + count;
    }
}
