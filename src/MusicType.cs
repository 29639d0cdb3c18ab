/// <summary>
/// Clip names, one enum per kind of sound; each name is also the clip's file name under
/// Resources/Music.
/// </summary>
public class MusicType
{
    public enum BgMusic
    {
        bgMusic
    }
    public enum UI
    {
        redPacketComing,
        rewardRedPacket
    }
}
