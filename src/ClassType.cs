using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// obj defaults to null, so callers may pass only the string.
/// </summary>
public delegate void ActionS(string str, object obj = null);

/// <summary>
/// 界面ID
/// </summary>
public enum ViewID
{
    /// <summary>
    /// 模型选择
    /// </summary>
    MGBUYMODEL_VIEW,

    /// <summary>
    /// 魔尺设计
    /// </summary>
    MGDESIGN_VIEW,

    /// <summary>
    /// 游戏界面
    /// </summary>
    MGPLAYER_VIEW,

    /// <summary>
    /// 截图保存
    /// </summary>
    MGSAVEUSERCODE_VIEW,

    /// <summary>
    /// 魔尺截图
    /// </summary>
    MGSCREENSHOT_VIEW,

    /// <summary>
    /// 新手指引
    /// </summary>
    MGGUIDE_VIEW,

    /// <summary>
    /// 提示窗口
    /// </summary>
    TIPS_VIEW,

}

/// <summary>
/// 引导界面ID
/// </summary>
public enum GuideViewID
{
    GUIBUYMODEL,
    GUIPLAYER,
    GUIDESIGH,
}

/// <summary>
/// 魔尺模式
/// </summary>
public enum MagruPat
{
    /// <summary>
    /// Explicit values fix each mode's number, so reordering these entries keeps the same values.
    /// </summary>
    Design = 0,
    Play = 1,
    Select = 2,
    None = 3,
}
