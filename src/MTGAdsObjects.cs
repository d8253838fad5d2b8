using UnityEngine;
using System;

/// <summary>
/// EM ad categoty.
/// </summary>
[Serializable]
public enum MTGAdCategory
{
    /// <summary>
    /// Values are explicit, and this enum is serializable, so stored data depends on them staying
    /// unchanged.
    /// </summary>
    MTGAD_CATEGORY_ALL=0,
    MTGAD_CATEGORY_GAME=1,
    MTGAD_CATEGORY_APP=2
}

/// <summary>
///  em ad source type.
/// </summary>
public enum MTGAdSourceType{
    /// <summary>
    /// No member is 0, so default(MTGAdSourceType) is not a named value.
    /// </summary>
    MTGAD_SOURCE_API_OFFER=1,
    MTGAD_SOURCE_MY_OFFER=2,
    MTGAD_SOURCE_FACEBOOK=3,
    MTGAD_SOURCE_MINTEGRAL=4,
    MTGAD_SOURCE_PUBNATIVE=5,
    MTGAD_SOURCE_ADMOB=6,
    MTGAD_SOURCE_MYTARGET=7,
    MTGAD_SOURCE_NATIVEX=8,
    MTGAD_SOURCE_APPLOVIN=9
}


/// <summary>
/// Em native ad template type.
/// </summary>
public enum MTGAdTemplateType{
    /// <summary>
    /// Values start at 2, so a default MTGTemplate has templateType 0, which names no member.
    /// </summary>
    MTGAD_TEMPLATE_BIG_IMAGE=2,
    MTGAD_TEMPLATE_ONLY_ICON=3
}

/// <summary>
/// Mtg template struct.
/// </summary>
[Serializable]
public struct MTGTemplate{
	public MTGAdTemplateType templateType;
    public int adsNum;
}

/// <summary>
///  Ad information of interactive model for mtg ad.
/// </summary>
public struct MTGInterActiveInfo
{

    public string adUnitId;
};

/// <summary>
/// Ad information of Interstitial for mtg ad.
/// </summary>
public struct MTGInterstitialInfo
{

    public string adUnitId;
    public MTGAdCategory adCategory;
};

/// <summary>
/// Ad information of InterstitialVideo for mtg ad.
/// </summary>
public struct MTGInterstitialVideoInfo
{

    public string adUnitId;
};

/// <summary>
/// Ad information of native for mtg ad.
/// </summary>
public struct MTGNativeInfo
{

    public string adUnitId;
    public string fb_placement_id;
    public bool autoCacheImage;
    public MTGAdCategory adCategory;
    public MTGTemplate[] supportedTemplate;
};

/// <summary>
///  Offer wall alert tips information for mtg ad.
/// </summary>
public struct MTGOfferWallAlertTips
{
    public string leftButtonTitle;
    public string rightButtonTitle;
    public string alertContent;
};

/// <summary>
///  Ad information of offerwall for mtg ad.
/// </summary>
public struct MTGOfferWallInfo
{

    public string adUnitId;
    public string userId;
    public MTGOfferWallAlertTips alertTips;
    public MTGAdCategory adCategory;
};
