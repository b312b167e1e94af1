using System.IO;
using System.Text;

/// <summary>
/// A StringWriter that declares UTF-8, so XML written through it says encoding="utf-8".
/// </summary>
public class UTF8StringWriter : StringWriter
{
    public override Encoding Encoding
    {
        get { return Encoding.UTF8; }
    }
}
