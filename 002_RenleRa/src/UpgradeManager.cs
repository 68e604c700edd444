/// <summary>
/// Turns a MacGuffin count into one of ten ranks using ascending thresholds, where each threshold
/// is the count at which that rank starts. It also gives the rank as a 1-based number string and
/// the total count needed for the next rank.
/// </summary>
public class UpgradeManager
{
    #region Rank Thresholds

    private static readonly int Rank1Count = 0;
    private static readonly int Rank2Count = 15;
    private static readonly int Rank3Count = 30;
    private static readonly int Rank4Count = 45;
    private static readonly int Rank5Count = 60;
    private static readonly int Rank6Count = 80;
    private static readonly int Rank7Count = 100;
    private static readonly int Rank8Count = 120;
    private static readonly int Rank9Count = 140;
    private static readonly int Rank10Count = 160;

    #endregion

    public enum Rank
    {
        Rank1,
        Rank2,
        Rank3,
        Rank4,
        Rank5,
        Rank6,
        Rank7,
        Rank8,
        Rank9,
        Rank10
    }

#region Public Methods

    /// <summary>
    /// Tests the thresholds in rising order and returns the first rank whose upper limit exceeds
    /// the count: 44 gives Rank3 and 45 gives Rank4. Counts below zero give Rank1, and 160 or more
    /// give Rank10.
    /// </summary>
    public static Rank GetRank(int numberOfMacGuffins)
    {
        if (numberOfMacGuffins < Rank2Count)
        {
            return Rank.Rank1;
        }

        if (numberOfMacGuffins < Rank3Count)
        {
            return Rank.Rank2;
        }

        if (numberOfMacGuffins < Rank4Count)
        {
            return Rank.Rank3;
        }

        if (numberOfMacGuffins < Rank5Count)
        {
            return Rank.Rank4;
        }

        if (numberOfMacGuffins < Rank6Count)
        {
            return Rank.Rank5;
        }

        if (numberOfMacGuffins < Rank7Count)
        {
            return Rank.Rank6;
        }

        if (numberOfMacGuffins < Rank8Count)
        {
            return Rank.Rank7;
        }

        if (numberOfMacGuffins < Rank9Count)
        {
            return Rank.Rank8;
        }

        if (numberOfMacGuffins < Rank10Count)
        {
            return Rank.Rank9;
        }

        return Rank.Rank10;
    }

    public static string GetRankString(int numberOfMacGuffins)
    {
        return GetRankString(GetRank(numberOfMacGuffins));
    }

    public static string GetRankString(Rank rank)
    {
        // Adds one to the enum's zero-based index, so Rank1 gives "1" and Rank10 gives "10".
        return ((int)rank + 1).ToString();
    }

    public static int MacGuffinsRequiredForNextRank(int numberOfMacGuffins)
    {
        Rank rank = GetRank(numberOfMacGuffins);
        return MacGuffinsRequiredForNextRank(rank);
    }

    /// <summary>
    /// Gives the total count that starts the next rank, not how many more are needed: 50 MacGuffins
    /// is Rank4, so the result is 60. The top rank returns -1. The enum is stepped by adding one,
    /// so its members must stay consecutive and in order.
    /// </summary>
    public static int MacGuffinsRequiredForNextRank(Rank rank)
    {
        if (rank == Rank.Rank10)
        {
            return -1;
        }

        return MacGuffinsRequiredForRank(rank + 1);
    }

    public static int MacGuffinsRequiredForRank(Rank rank)
    {
        switch (rank)
        {
            case Rank.Rank1:
                return Rank1Count;
            case Rank.Rank2:
                return Rank2Count;
            case Rank.Rank3:
                return Rank3Count;
            case Rank.Rank4:
                return Rank4Count;
            case Rank.Rank5:
                return Rank5Count;
            case Rank.Rank6:
                return Rank6Count;
            case Rank.Rank7:
                return Rank7Count;
            case Rank.Rank8:
                return Rank8Count;
            case Rank.Rank9:
                return Rank9Count;
            case Rank.Rank10:
                return Rank10Count;
            // Any value outside the enum gets the top threshold.
            default:
                return Rank10Count;
        }
    }

    #endregion
}
