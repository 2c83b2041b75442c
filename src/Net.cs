internal static class Net
{
    public static string Md5Sum(string s)
    {
        return Helper.Md5Sum(s);
    }
}
