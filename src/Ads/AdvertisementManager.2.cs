/*
 * Ad network identifiers and three modes for choosing which network logic applies.
 */
namespace Ads
{
    public enum AdType
    {
        Toutiao,
        Unity,
        Mintegral
    }
    public enum AdLogicType
    {
        只使用国内版逻辑,
        只使用国际版逻辑,
        根据判断选择逻辑
    }
}
