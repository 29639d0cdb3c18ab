/// <summary>
/// 红包类型，顺序与 RedPacketTypes 的子物体一致：新人红包、现金红包、幸运红包
/// </summary>
public enum RedTypes
{
    newPeopleRed,
    xjRed,
    xyRed
}
