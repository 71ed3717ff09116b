/*
 * Builds the share code after naming a save and setting a score and a university, then reads the
 * 256x256 texture back with ZXing and matches the decoded link against a pattern.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// The share QR code of a WeGame build.
/// </summary>
public class ShareTests : GameTest
{
    [Fact]
    public void QR_code_holds_the_link_with_name_score_and_university()
    {
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("type Canvas/gatemenu/Panel_restart(Clone)/Panel/InputField/Text Smith");
        Run("call Canvas/gatemenu/Panel_restart(Clone) Panel_restart.restart");
        PlayerPrefs.SetInt("gaokao_score", 612);
        PlayerPrefs.SetString("university_name", "Hill College");
        new GameObject("wegame").AddComponent<wegame>().railId = 4242;
        GameObject code = new GameObject("Code");
        // The object starts inactive, so the check after the call shows that CreatQRCode activates
        // it.
        code.SetActive(false);
        RawImage image = code.AddComponent<RawImage>();

        CreatQR.Instance.CreatQRCode(image);

        Assert.True(code.activeSelf);
        Texture2D texture = (Texture2D)image.texture;
        Assert.Equal(256, texture.width);
        Assert.Equal(256, texture.height);
        // Only the red channel is taken, as Gray8 luminance, which is enough for black and white
        // pixels.
        byte[] gray = texture.GetPixels32().Select(c => c.r).ToArray();
        var source = new RGBLuminanceSource(gray, 256, 256, RGBLuminanceSource.BitmapFormat.Gray8);
        string link = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
        // The query p holds the railId, name, score and university separated by "|", followed by
        // 32 uppercase hex digits.
        Assert.Matches(@"^https://[^ ]+\?p=4242\|Smith\|612\|Hill College\|[0-9A-F]{32}$", link);
    }
}
