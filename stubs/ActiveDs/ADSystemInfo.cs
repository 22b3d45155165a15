// Stand-in for the directory service's COM interop type ADSystemInfo (a sign-in service). The
// program creates it from its CLSID; where no directory service is registered that creation
// fails and the program treats the user as no directory user.
namespace ActiveDs
{
    public interface ADSystemInfo
    {
        string UserName { get; }
    }
}
