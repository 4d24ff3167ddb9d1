/// <summary>
/// Builds fifteen ascending thresholds, from 0 up to 3500, each created through SecureIntMgr and
/// appended to the inherited values list. The gaps widen from 40 to 650, and the order of the Add
/// calls fixes each threshold's index.
/// </summary>
class CubeCountForCharacters : CountsForAchievementsBase
{
    public CubeCountForCharacters()
    {
    	values.Add(SecureIntMgr.Instance.CreateSecureInt(    0));
    	values.Add(SecureIntMgr.Instance.CreateSecureInt(   40));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(   80));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  120));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  170));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  250));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  400));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  600));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  850));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 1150));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 1500));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 1900));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 2350));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 2850));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 3500));
    }
}
