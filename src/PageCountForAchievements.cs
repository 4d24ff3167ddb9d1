/// <summary>
/// Builds ten ascending thresholds, from 0 up to 500, each created through SecureIntMgr and
/// appended in order to the inherited values list.
/// </summary>
class PageCountForAchievements : CountsForAchievementsBase
{
    public PageCountForAchievements()
    {
        
        values.Add(SecureIntMgr.Instance.CreateSecureInt(   0));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  30));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  50));
        values.Add(SecureIntMgr.Instance.CreateSecureInt(  70));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 100));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 150));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 200));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 300));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 400));
        values.Add(SecureIntMgr.Instance.CreateSecureInt( 500));
    }
}
