// Stand-in for the OAuth2 account server at https://ucenter.example, for the tests and the
// example: not the real service. All state is in memory, seeded from appsettings.json. Every
// answer is HTTP 200 with the envelope {code, message, data} that OAuthService reads.
using System.Security.Cryptography;
using com.zenravan.oauth2.Exceptions;
using com.zenravan.oauth2.Model;
using Microsoft.Extensions.Primitives;

WebApplication app = WebApplication.CreateBuilder(args).Build();
IConfiguration settings = app.Configuration;
IConfigurationSection client = settings.GetSection("Client");
List<RolePermissions> roles = settings.GetSection("Roles").Get<List<RolePermissions>>();
List<App> apps = settings.GetSection("Apps").Get<List<App>>();
Dictionary<int, User> users = new();
Dictionary<int, string> passwords = new();
HashSet<int> admins = new();
Dictionary<string, int?> tokens = new(), refreshTokens = new(); // token -> user id, null for the client's own
Dictionary<string, int> codes = new();
Dictionary<string, Domain> domains = new();
Dictionary<string, Dictionary<int, HashSet<string>>> members = new(); // domain id -> user id -> role names
Dictionary<string, string> smsCodes = new();
SemaphoreSlim gate = new(1);

User AddUser(string username, string phone, string password)
{
    User user = new() { user_id = users.Count + 1, username = username, phone = phone };
    users[user.user_id] = user;
    passwords[user.user_id] = password;
    return user;
}

// Those given hold the first role in the new domain.
Domain AddDomain(string name, string description, IEnumerable<int> holders)
{
    Domain domain = new() { domain_id = (domains.Count + 1).ToString(), domain_name = name, description = description };
    domains[domain.domain_id] = domain;
    members[domain.domain_id] = holders.ToDictionary(id => id, id => new HashSet<string> { roles[0].name });
    return domain;
}

foreach (IConfigurationSection admin in settings.GetSection("Admins").GetChildren())
    admins.Add(AddUser(admin.Key, null, admin.Value).user_id);
Domain seed = settings.GetSection("Domain").Get<Domain>();
AddDomain(seed.domain_name, seed.description, admins);

string Param(HttpRequest request, string key) =>
    request.HasFormContentType && request.Form.ContainsKey(key) ? request.Form[key] : request.Query[key];

string Required(HttpRequest request, string key) =>
    string.IsNullOrEmpty(Param(request, key)) ? throw new OAuthException(400, key + " is missing") : Param(request, key);

int? Caller(HttpRequest request) =>
    tokens.TryGetValue(Param(request, "access_token") ?? "", out int? id) ? id : throw new OAuthException(401, "invalid access token");

User Me(HttpRequest request) => users[Caller(request) ?? throw new OAuthException(401, "the token has no user")];

User Admin(HttpRequest request) =>
    Me(request) is User me && admins.Contains(me.user_id) ? me : throw new OAuthException(403, "not an admin");

User Find(string id) =>
    int.TryParse(id, out int key) && users.TryGetValue(key, out User user) ? user : throw new OAuthException(404, "user not found");

Domain FindDomain(string id) =>
    domains.TryGetValue(id ?? "", out Domain domain) ? domain : throw new OAuthException(404, "domain not found");

// domain_id where given, else the first domain of the token's user.
Domain DomainOf(HttpRequest request)
{
    string id = Param(request, "domain_id");
    if (string.IsNullOrEmpty(id))
    {
        int me = Me(request).user_id;
        id = members.FirstOrDefault(domain => domain.Value.ContainsKey(me)).Key;
    }
    return FindDomain(id);
}

HashSet<string> RolesIn(Domain domain, int userId) =>
    members[domain.domain_id].TryGetValue(userId, out HashSet<string> held) ? held : throw new OAuthException(404, "user not in domain");

(Domain domain, string userId, List<RolePermissions> held) Holdings(HttpRequest request)
{
    int me = Me(request).user_id;
    Domain domain = DomainOf(request);
    HashSet<string> names = RolesIn(domain, me);
    return (domain, me.ToString(), roles.Where(role => names.Contains(role.name)).ToList());
}

int SignIn(HttpRequest request)
{
    User user = users.Values.FirstOrDefault(u => u.username == Param(request, "username"));
    return user != null && passwords[user.user_id] == Param(request, "password") ? user.user_id : throw new OAuthException(401, "wrong username or password");
}

string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

AccessToken Issue(int? userId)
{
    AccessToken token = new() { access_token = NewToken(), refresh_token = NewToken() };
    tokens[token.access_token] = userId;
    refreshTokens[token.refresh_token] = userId;
    return token;
}

IResult Ok(object data) => Results.Json(new { code = 0, message = "ok", data });

void CheckClient(HttpRequest request, bool withSecret)
{
    if (Param(request, "client_id") != client["client_id"] || withSecret && Param(request, "client_secret") != client["client_secret"])
        throw new OAuthException(401, "invalid client");
}

// One request at a time; an OAuthException becomes the envelope with its code.
app.Use(async (context, next) =>
{
    if (context.Request.HasFormContentType) await context.Request.ReadFormAsync();
    await gate.WaitAsync();
    try { await next(); }
    catch (OAuthException e) { await context.Response.WriteAsJsonAsync(new { code = e.Code, message = e.Message, data = (object)null }); }
    finally { gate.Release(); }
});

app.MapPost("/api/oauth/accessToken", (HttpRequest r) =>
{
    CheckClient(r, true);
    return Ok(Issue(Required(r, "grant_type") switch
    {
        "client_credentials" => null,
        "password" => SignIn(r),
        "authorization_code" => codes.Remove(Required(r, "code"), out int user) ? user : throw new OAuthException(401, "invalid code"),
        "refresh_token" => refreshTokens.Remove(Required(r, "refresh_token"), out int? owner) ? owner : throw new OAuthException(401, "invalid refresh token"),
        _ => throw new OAuthException(400, "unsupported grant_type")
    }));
});

// The browser sign-in's part: answers a one-time code as plain text.
app.MapPost("/oauth/authorize", (HttpRequest r) =>
{
    CheckClient(r, false);
    string code = NewToken();
    codes[code] = SignIn(r);
    return Results.Text(code);
});

app.MapGet("/api/user", (HttpRequest r) => Ok(Me(r)));

app.MapPut("/api/user", (HttpRequest r) =>
{
    User user = Me(r);
    foreach ((string key, StringValues value) in r.Form)
    {
        if (key == "username") user.username = value;
        else if (key == "email") user.email = value;
        else if (key == "phone") user.phone = value;
        else if (key != "access_token") (user.details ??= new())[key] = new UserDetail { title = key, value = value };
    }
    return Ok(user);
});

app.MapPost("/api/user", (HttpRequest r) =>
{
    Admin(r);
    string username = Required(r, "username"), phone = Required(r, "phone");
    if (users.Values.Any(user => user.phone == phone || user.username == username))
        throw new OAuthException(409, "phone or username taken");
    return Ok(AddUser(username, phone, Required(r, "password")));
});

// DELETE /api/user takes the user out of the domain; DELETE /api/user/role takes one role.
IResult Removed(HttpRequest r, Action<Domain, int> remove)
{
    Caller(r);
    User user = Find(Param(r, "user_id"));
    Domain domain = FindDomain(Param(r, "domain_id"));
    remove(domain, user.user_id);
    return Ok(new SetRoleResult { domain_id = domain.domain_id, user_id = user.user_id });
}

app.MapDelete("/api/user", (HttpRequest r) => Removed(r, (domain, user) => members[domain.domain_id].Remove(user)));

app.MapDelete("/api/user/role", (HttpRequest r) => Removed(r, (domain, user) => RolesIn(domain, user).Remove(Param(r, "role_name"))));

app.MapGet("/api/users/{id}", (string id, HttpRequest r) =>
{
    Caller(r);
    return Ok(Find(id));
});

app.MapGet("/api/users", (HttpRequest r) =>
{
    Caller(r);
    string phone = Required(r, "phone");
    return Ok(users.Values.FirstOrDefault(user => user.phone == phone) ?? throw new OAuthException(404, "user not found"));
});

app.MapGet("/api/user/domain", (HttpRequest r) =>
{
    int me = Me(r).user_id;
    return Ok(domains.Values.Where(domain => members[domain.domain_id].ContainsKey(me)).ToDictionary(domain => domain.domain_id));
});

app.MapGet("/api/user/role", (HttpRequest r) =>
{
    (Domain domain, string userId, List<RolePermissions> held) = Holdings(r);
    return Ok(new DomainUserRole { domain = domain, user_id = userId, roles = held.ToList<Role>() });
});

app.MapGet("/api/user/permission", (HttpRequest r) =>
{
    (Domain domain, string userId, List<RolePermissions> held) = Holdings(r);
    return Ok(new DomainUserPermission { domain = domain, user_id = userId, permissions = held.SelectMany(role => role.permissions).DistinctBy(p => p.id).ToList() });
});

app.MapGet("/api/user/rolePermission", (HttpRequest r) =>
{
    (Domain domain, string userId, List<RolePermissions> held) = Holdings(r);
    return Ok(new DomainUserRolePermission { domain = domain, user_id = userId, roles = held });
});

app.MapPost("/api/user/role", (HttpRequest r) =>
{
    Caller(r);
    User user = Find(Param(r, "user_id"));
    RolePermissions role = roles.FirstOrDefault(x => x.name == Param(r, "role_name")) ?? throw new OAuthException(404, "role not found");
    Domain domain = DomainOf(r);
    Dictionary<int, HashSet<string>> holders = members[domain.domain_id];
    (holders.TryGetValue(user.user_id, out HashSet<string> held) ? held : holders[user.user_id] = new()).Add(role.name);
    return Ok(new SetRoleResult { domain_id = domain.domain_id, user_id = user.user_id });
});

app.MapGet("/api/user/app", (HttpRequest r) =>
{
    RolesIn(FindDomain(Param(r, "domain_id")), Me(r).user_id);
    return Ok(apps.ToDictionary(a => a.id));
});

app.MapPost("/api/domain", (HttpRequest r) =>
{
    int creator = Admin(r).user_id;
    return Ok(new DomainCreation { domain_id = AddDomain(Required(r, "domain_name"), Param(r, "description"), new[] { creator }).domain_id });
});

app.MapGet("/api/domains/{id}", (string id, HttpRequest r) =>
{
    Caller(r);
    return Ok(new DomainInfo { domain = FindDomain(id), roles = roles.ToList<Role>() });
});

app.MapGet("/api/domains/{id}/users", (string id, HttpRequest r) =>
{
    Caller(r);
    Domain domain = FindDomain(id);
    return Ok(new DomainUsers { domain = domain, users = members[id].Keys.Select(key => users[key]).ToList() });
});

// Sends the code by appending "<phone> <code>" to the file that SMS_OUTBOX names.
app.MapPost("/api/sms/code", (HttpRequest r) =>
{
    string phone = Required(r, "phone");
    smsCodes[phone] = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
    File.AppendAllText(Environment.GetEnvironmentVariable("SMS_OUTBOX"), phone + " " + smsCodes[phone] + "\n");
    return Ok(null);
});

app.MapPut("/api/sms/code", (HttpRequest r) =>
    smsCodes.TryGetValue(Required(r, "phone"), out string code) && code == Required(r, "code") ? Ok(null) : throw new OAuthException(401, "wrong code"));

app.MapGet("/password/phone", () =>
    Results.Content("<!DOCTYPE html>\n<html><head><title>Password</title></head><body><h1>Set a new password</h1></body></html>\n", "text/html"));

app.Run();
