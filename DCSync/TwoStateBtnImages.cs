/*
 * Maps each button type to an up/down image pair and flips between the two images of a pair.
 * ButtonPairs is not filled by the static constructor, so it must be assigned before any lookup.
 * Images are matched by reference, and an image that belongs to no checked pair throws.
 */
using VALBERIO.Sync;
using System.Collections.Generic;
using System.Drawing;

internal static class TwoStateBtnImages
{
    static TwoStateBtnImages()
    {
    }

    public static ButtonTwoState GetButtonPair(TwoStateBtn pBtnType)
    {
        return ButtonPairs[pBtnType];
    }

    public static Image GetUpImage(TwoStateBtn pBtnType)
    {
        // Invalid has no image pair.
        if (pBtnType == TwoStateBtn.Invalid) throw new System.Exception();
        
        return ButtonPairs[pBtnType].Up;
    }

    public static Image FlipImage(Image pNowImage)
    {
        // The first pair holding the image as either Up or Down decides the result.
        foreach (var aKV in ButtonPairs)
        {
            if (pNowImage == aKV.Value.Up) return aKV.Value.Down;
            if (pNowImage == aKV.Value.Down) return aKV.Value.Up;
        }

        throw new System.Exception();
    }

    public static Image FlipImageFor(TwoStateBtn pBtnType, Image pNowImage)
    {
        // Only this button type's pair is checked, unlike FlipImage, which searches every pair.
        if (pBtnType == TwoStateBtn.Invalid) throw new System.Exception();
        
        var aTwoStateBtn = ButtonPairs[pBtnType];

        if (pNowImage == aTwoStateBtn.Up) return aTwoStateBtn.Down;
        if (pNowImage == aTwoStateBtn.Down) return aTwoStateBtn.Up;

        throw new System.Exception();
    }

    public static Dictionary<TwoStateBtn, ButtonTwoState> ButtonPairs;
}
