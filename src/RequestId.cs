/*
 * Numbers request kinds: none, download completed, family-property lookup.
 */
namespace Bramenia
{
    /// <summary>
    /// 请求ID分为如下一点几种
    /// </summary>
    public enum RequestId
    {
        None = 0,
        DownLoadCompleted = 1,
        GetFamilyProperty = 2
    }
}
