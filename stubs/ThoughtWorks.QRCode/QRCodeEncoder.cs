// Stand-in for ThoughtWorks.QRCode's encoder, with only what FrmMain.GenQrCodeFromUrl uses.
// The symbol is made and drawn by the QRCoder package with the version, error correction
// and scale that were set.
using System;
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        public int QRCodeScale { get; set; }
        /// <summary>0 lets the text choose the smallest version that holds it.</summary>
        public int QRCodeVersion { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        public Bitmap Encode(string content)
        {
            var level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (var generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, requestedVersion: QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (var code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }
}
