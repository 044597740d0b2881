// Stand-in for the ad SDK: not rebuilt. It shows no ad and only keeps what was last asked of the
// banner and the native ad (null until asked).
public class ZalrefenSdk
{
    public static ZalrefenSdk Instance { get; } = new ZalrefenSdk();
    public bool? BannerShown { get; private set; }
    public bool? NativeShown { get; private set; }

    public void HideBanner() => BannerShown = false;
    public void ShowNative() => NativeShown = true;
    public void HideNative() => NativeShown = false;
}
