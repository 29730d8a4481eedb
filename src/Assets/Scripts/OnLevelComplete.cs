/*
 * Plays the level-complete sequence when loaded: gameplay objects are hidden at once, stars appear
 * after 0.3 seconds, and buttons are revealed one at a time from 2.5 seconds, every 0.3 seconds.
 */
using UnityEngine;

public class OnLevelComplete : MonoBehaviour {
    public GameObject[] Btns;
    public GameObject[] GamePlay;
    public GameObject[] Stars;
    public GameObject Rate;
    int count;
    // Use this for initialization
    void Awake () {
        // The integer Random.Range excludes its maximum, so num is 0 to 9 and the rate panel
        // appears one time in ten.
        int num = Random.Range(0,10);
        if (num ==5)
            Invoke("showRate", 3);
        count = Btns.Length;
        if (count > 0)
        {
            Invoke("showBtn", 2.5f);
        }
        RemoveStuff();
        Invoke("ShowStars", .3f);
    }

    void showRate()
    {
        if (Rate)
            Rate.SetActive(true);
    }
    void ShowStars()
    {
        if (Stars.Length > 0)
        {
            foreach(GameObject obj in Stars)
            {
                obj.SetActive(true);
            }
        }

    }
    void RemoveStuff()
    {
        foreach(GameObject obj in GamePlay)
        {
            obj.SetActive(false);
        }
    }
    void showBtn()
    {
        // count starts at Btns.Length, so with 3 buttons the indices shown are 0, 1, then 2.
        Btns[Btns.Length-count].SetActive(true);
        count = count - 1;
        if (count > 0)
        {
            Invoke("showBtn", .3f);
        }
    }
}
