using UnityEngine;
using System.Collections.Generic;

public class BonusRoundController : MonoBehaviour {

    public static BonusRoundController MyInstance;

    // The bonus group, one pick per prize
    public GameObject Bonus_Group;

    // Prizes are multiples of the bet
    public float[] Prizes;

    public bool IsPlayingBonus;
    public float Total;
    private List<float> Hidden = new List<float>();

    void Awake()
    {
        MyInstance = this;
    }

    public void BeginBonus()
    {
        // Hide the prizes in a random order
        Hidden.Clear();
        Hidden.AddRange(Prizes);
        for (int n = Hidden.Count - 1; n > 0; n--)
        {
            int k = Random.Range(0, n + 1);
            float value = Hidden[k];
            Hidden[k] = Hidden[n];
            Hidden[n] = value;
        }

        Total = 0;
        IsPlayingBonus = true;
        Bonus_Group.SetActive(true);
    }

    // num is the picked prize, from 0
    public void PickPrize(int num)
    {
        Total = Hidden[num];
        IsPlayingBonus = false;
        Bonus_Group.SetActive(false);
    }
}
