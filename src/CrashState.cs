/// <summary>
/// 提现记录状态 (DrawingsData.Record)
/// </summary>
public enum CrashState
{
    None = 0,       // 未提现
    Crashed = 1,    // 提现成功
    Checking = 2    // 提现审核中
}
