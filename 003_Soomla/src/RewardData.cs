/*
 * Serializable data for round rewards and for hint recipes. A recipe holds two input animal types
 * and a result, plus the sprites and egg sprites a hint popup draws.
 */
using UnityEngine;

[System.Serializable]
public class RewardData {
    //всех игр награды

    public int score;
    public int highscore;
    public int coinsCollected;
    public AnimalTypes skinName;
}

[System.Serializable]
public class HintData
{
    public Sprite animal1Visual;
    public Sprite animal2Visual;
    public Sprite animal1EggVisual;
    public Sprite animal2EggVisual;
    public Sprite resultVisual;

    public AnimalTypes type1;
    public AnimalTypes type2;
    public AnimalTypes result;

    
}
