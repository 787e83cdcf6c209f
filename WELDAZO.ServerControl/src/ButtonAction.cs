/// <summary>
/// 工具列按鈕動作
/// </summary>
public enum ButtonAction
{
    /// <summary>
    /// 新增
    /// </summary>
    Add,
    /// <summary>
    /// 編輯
    /// </summary>
    Edit,
    /// <summary>
    /// 儲存
    /// </summary>
    Save,
    /// <summary>
    /// 取消
    /// </summary>
    Cancel,
    /// <summary>
    /// 刪除
    /// </summary>
    Delete,
    /// <summary>
    /// 搜尋
    /// </summary>
    Search,
    /// <summary>
    /// 列印
    /// </summary>
    Print,
    /// <summary>
    /// 無
    /// </summary>
    None
};
