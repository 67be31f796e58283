using UnityEngine;

/// <summary>
/// The praise shown on the victory screen: one word object per star count (1 to 3 stars).
/// </summary>
public class VictoryWords : MonoBehaviour
{
    public GameObject[] words;

    public void Init(int numStar)
    {
        for (int i = 0; i < words.Length; i++)
        {
            words[i].SetActive(i == numStar - 1);
        }
    }
}
