/*
 * Builds a QR code texture for a UI RawImage from saved player data. It joins the rail id, player
 * name, exam score and university name with a fixed suffix and MD5-hashes the result into an
 * uppercase hex signature. It appends the fields and that signature, separated by '|', to a URL
 * query. ZXing then encodes the URL into pixels written to one texture that every call reuses.
 */
using UnityEngine;
using ZXing;
using System;
using ZXing.QrCode;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Text;

public class CreatQR  {   
    public CreatQR() { }


    private static CreatQR instance;
    public static CreatQR Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CreatQR();
            }
            return instance;
        }
        // Assignments are ignored, so the lazily created instance can't be replaced.
        set { }
    }
    private Texture2D encoded;
    private int Nmuber = 0;
    /// <summary>
    /// Returns width*height pixels, e.g. 65536 for 256x256, which matches what SetPixels32 expects
    /// for the target texture.
    /// </summary>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }

    /**
    *加密
    */
    private string GetMD5Hash(MD5 md5Hash, string input)
    {
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, so the 16-byte digest yields 32
            // characters.
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }


    /// <summary>
    /// 生成二维码
    /// </summary>
    /// <param name="image">要显示容器控件</param>
    public void CreatQRCode(RawImage image)
    {
        MD5 md5 = MD5.Create();
        //小写加密
        string scKey = wegame.Instance.railId + player_data.Instance.self_name + PlayerPrefs.GetInt("gaokao_score") + PlayerPrefs.GetString("university_name") + "中国式家长";
        string before_key = GetMD5Hash(md5, scKey);
        //大写加密
         before_key= before_key.ToUpper();

        //拼接出未编码前的数据URL
        var str = "https://act.tgp.qq.com/danji/zgsjz20181205/index.html?p=" + wegame.Instance.railId + "|" +
           player_data.Instance.self_name + "|" +
           PlayerPrefs.GetInt("gaokao_score") + "|" +
           PlayerPrefs.GetString("university_name") + "|" + before_key;

        //中文需要使用"ISO-8859-1"编码
        str = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.UTF8.GetBytes(str));

        //生成的二维码的尺寸要和RawImage本身的尺寸一样
        if (encoded == null)
            encoded = new Texture2D(256, 256);
        // The texture is created once at 256x256, so every call encodes at that size and
        // overwrites the same pixels.
        Color32[] data = Encode(str, encoded.width, encoded.height);
        encoded.SetPixels32(data);
        // Apply uploads the new pixels; without it the RawImage would show stale content.
        encoded.Apply();
        image.texture = encoded;
        image.gameObject.SetActive(true);
    }
}
