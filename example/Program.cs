// Signs in with the user name and password that it is given, then prints the user and that
// user's domains.
using System;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Exceptions;
using com.zenravan.oauth2.Model;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <username> <password>");
    return 2;
}
IOAuthUserService service = OAuthServiceFactory.User;
try
{
    await service.Authorization(args[0], args[1]);
    User user = await service.GetCurrentUser();
    Console.WriteLine($"user {user.user_id}: {user.username}, phone {user.phone}, email {user.email}");
    foreach (Domain domain in await service.GetCurrentUserDomains())
        Console.WriteLine($"domain {domain.domain_id}: {domain.domain_name} ({domain.description})");
    return 0;
}
catch (OAuthException e)
{
    Console.Error.WriteLine($"the account server refused ({e.Code}): {e.Message}");
    return 1;
}
