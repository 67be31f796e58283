/*
 * XORs every character with a shared key, so running the same method on its own output restores
 * the original text.
 */
using System.Linq;
using System.Text;

public static class EncryptorDecryptor
{
    public static int key = 129;
    public static string EncryptDecrypt(string textToEncrypt)
    {
        StringBuilder inSb = new StringBuilder(textToEncrypt);
        StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
        char c;
        for (int i = 0; i < textToEncrypt.Length; i++)
        {
            c = inSb[i];
            // With key 129, 'A' (65) becomes 192, and 192 XOR 129 gives 65 again.
            c = (char)(c ^ key);
            outSb.Append(c);
        }
        return outSb.ToString();
    }
}
