// Plain stand-in for the TapForTap ad SDK: no ads are served, the banner's coming and going is
// printed.
using System;

public enum TapForTapVerticalAlignment {
    Bottom
}

public enum TapForTapHorizontalAlignment {
    Right
}

public static class TapForTap {
    public static void initialize(string appId) {
    }

    public static void CreateAdView(TapForTapVerticalAlignment vertical, TapForTapHorizontalAlignment horizontal) {
        Console.WriteLine("ad: banner shows, " + vertical + " " + horizontal);
    }

    public static void RemoveAdView() {
        Console.WriteLine("ad: banner gone");
    }
}
