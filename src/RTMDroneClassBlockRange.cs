/// <summary>
/// Pairs a minimum and maximum block level, both set by its constructor.
/// </summary>
public class RTMDroneClassBlockRange
{
    public int minBlkLevel;
    public int maxBlkLevel;

    public RTMDroneClassBlockRange(int min, int max)
    {
        minBlkLevel = min;
        maxBlkLevel = max;
    }
}
