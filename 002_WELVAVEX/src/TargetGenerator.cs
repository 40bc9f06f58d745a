/*
 * Builds a targeting object from its type name, then copies the count and the optional parameter
 * strings into it. Names not listed fall through to TargetBase, which selects living foes.
 */
using System.Collections.Generic;

public class TargetGenerator
{
    public TargetGenerator() { }

    public static TargetBase GenerateTarget(string TargetType, int TargetCount = 1, string[] Values = null)
    {
        TargetBase ret = null;

        switch (TargetType)
        {
            case "TARGET_COLUMN_FOE":
                ret = new TARGET_COLUMN_FOE();
                break;
            case "TARGET_COLUMN_FOE_HP":
                ret = new TARGET_COLUMN_FOE_HP();
                break;
            case "TARGET_COLUMN_FRIEND":
                ret = new TARGET_COLUMN_FRIEND();
                break;
            case "TARGET_COLUMN_FRIEND_HP":
                ret = new TARGET_COLUMN_FRIEND_HP();
                break;
            case "TARGET_COLUMN_FRIEND_MP":
                ret = new TARGET_COLUMN_FRIEND_MP();
                break;
            case "TARGET_FAR_FOE":
                ret = new TARGET_FAR_FOE();
                break;
            case "TARGET_NEAR_FOE":
                ret = new TARGET_NEAR_FOE();
                break;
            case "TARGET_NEAR_FRIEND":
                ret = new TARGET_NEAR_FRIEND();
                break;
			case "TARGET_NEARCOLUMN_FOE":
				ret = new TARGET_NEARCOLUMN_FOE();
            	break;
            case "TARGET_RANDOM_FOE":
                ret = new TARGET_RANDOM_FOE();
                break;
            case "TARGET_RANDOM_FRIEND":
                ret = new TARGET_RANDOM_FRIEND();
                break;
            default:
                // Unknown, misspelled or null names land here without an error, so a typo still
                // yields plain foe targeting.
                ret = new TargetBase();
                break;
        }

		ret.TargetCount = TargetCount;
        // Values are appended in order, so Values[0] becomes TargetValue[0]. With null,
        // TargetValue stays empty, and subclasses that read TargetValue[0] throw.
        if(Values != null)
            ret.TargetValue.AddRange(Values);

        return ret;
    }
}
