namespace TORVILOR.MODULE.FiveStarsRate
{
    /// <summary>
    /// The rate-us settings the SDK returns as JSON: whether to show the prompt, and after how many
    /// seconds its close button appears.
    /// </summary>
    [System.Serializable]
    public class RewardModel
    {
        public bool ifButtShow;
        public float buttCloseCountdown = 5;
    }
}
