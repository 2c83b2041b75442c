// Stand-in for TextMesh Pro's TMPro.TextAlignmentOptions: where text sits in its box, with TMP's
// values (horizontal flag | vertical flag: Left 1, Center 2, Right 4; Top 256, Middle 512, Bottom 1024).
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028
    }
}
