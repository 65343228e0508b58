/*
 * Shows a timed speech bubble for an ally. SetID builds a shuffled list of that ally's talk
 * indices. PlayRandom pops the next index into a localization key, and Play shows a given key.
 * Both restart a 5-unit countdown that Update lowers by Defines.timeScale until Stop hides the
 * box. Each label is measured and wrapped before it becomes visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TalkBox : MonoBehaviour
{
    public enum EVENT_KIND
    {
        BOMB = 1,           // 폭탄
        POISON = 2,         // 독
    }

    public GameObject talkBox;
    public UILabel lb_talk;

    private bool isPlay { get; set; }
    private float coolTime { get; set; }

    private int ID;
    /// <summary>
    /// Shuffled indices still to be spoken; taken from the front and refilled when empty.
    /// </summary>
    private List<int> talkIndexList = new List<int>();

    private void Awake()
    {
        this.talkBox.SetActive(false);
        this.isPlay = false;

        this.coolTime = GetCoolTime();
    }

    private float GetCoolTime()
    {
        return 5.0f;
    }

    public void SetID(int ID)
    {
        this.ID = ID;

        SetSeedID();
    }

    private void SetSeedID()
    {
        this.talkIndexList.Clear();

        string key;
        List<int> tempList = new List<int>();

        // Only indices 0 to 9 are probed. If keys exist for 0, 1 and 4, the list holds those three
        // in random order.
        for (int i = 0; i < 10; ++i)
        {
            key = string.Format(Defines.CSVFormat(Defines.CSV.Talk_Ally), this.ID, i);

            if (Localization.Exists(key) == true)
            {
                tempList.Add(i);
            }
        }

        // Drawing a random index and removing it repeats until tempList is empty, so each index
        // appears once.
        while (tempList.Count > 0)
        {
            int tempIndex = Random.Range(0, tempList.Count);

            this.talkIndexList.Add(tempList[tempIndex]);
            tempList.RemoveAt(tempIndex);
        }

    }

    private void Update()
    {
        if (this.isPlay == false)
            return;

        this.coolTime -= Defines.timeScale;

        if (this.coolTime <= 0)
        {
            this.coolTime = GetCoolTime();

            Stop();
        }
    }

    public void Play(string customKey)
    {
        this.isPlay = true;

        this.coolTime = GetCoolTime();

        Show(customKey);
    }

    public void PlayRandom()
    {
        this.isPlay = true;

        this.coolTime = GetCoolTime();

        Show();
    }

    public void Stop()
    {
        this.lb_talk.overflowMethod = UILabel.Overflow.ResizeFreely;

        this.talkBox.SetActive(false);

        this.isPlay = false;
    }

    private void Show(string key)
    {
        if (string.IsNullOrEmpty(key) == true)
            return;

        UILocalize ul = NGUITools.AddMissingComponent<UILocalize>(lb_talk.gameObject);
        ul.ChangeKey(key);

        // 보여줄 수 없넹.
        this.lb_talk.alpha = 0;

        this.talkBox.SetActive(true);

        StartCoroutine(ChangeBoxSize());
    }

    private IEnumerator ChangeBoxSize()
    {
        lb_talk.overflowMethod = UILabel.Overflow.ResizeFreely;

        // With ResizeFreely the label grows to its one-line width. That width is read, then
        // ResizeHeight caps it at 150 so longer text wraps: 230 becomes 150 over several lines,
        // while 90 stays 90.
        int length = lb_talk.width;

        lb_talk.overflowMethod = UILabel.Overflow.ResizeHeight;

        if (length > 150)
        {
            lb_talk.width = 150;
        }
        else
        {
            lb_talk.width = length;
        }

        lb_talk.alpha = 1;

        yield return null;
    }

    private void Show()
    {
        if (this.talkIndexList.Count == 0)
        {
            SetSeedID();

            // With no talk keys for this ID nothing is shown, but isPlay stays set and the
            // countdown still calls Stop.
            if (this.talkIndexList.Count == 0)
                return;
        }

        int talkIndex = this.talkIndexList[0];

        this.talkIndexList.RemoveAt(0);

        Show(string.Format(Defines.CSVFormat(Defines.CSV.Talk_Ally), this.ID, talkIndex));
    }
}
