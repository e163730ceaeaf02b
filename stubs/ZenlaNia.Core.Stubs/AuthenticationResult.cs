// Stand-in for the user-authentication module's model, which is not published: the permissions
// that the signed-in user holds, each as "<enum full name>.<member>".
namespace ZenlaNia.Core.UserAuthenticationModule.Shared.Models;

public class AuthenticationResult
{
    public List<string> Permissions { get; set; } = new();
}
