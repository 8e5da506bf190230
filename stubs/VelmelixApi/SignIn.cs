// Stand-in for the OpenID Connect sign-in service (the real one cannot be had here): code flow with PKCE S256 as the
// Blazor WebAssembly authentication library (oidc-client) drives it. Users sign in by a seed user name; no passwords.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace VelmelixApi;

/// <summary>The RSA key made at start, the tokens signed with it, and the open codes and sessions.</summary>
public class Tokens
{
    public RsaSecurityKey Key { get; } = new(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
    public TimeSpan Lifetime { get; } = TimeSpan.FromHours(1);
    internal ConcurrentDictionary<string, Grant> Codes { get; } = new();
    internal ConcurrentDictionary<string, string> Sessions { get; } = new();

    internal record Grant(string UserId, string ClientId, string RedirectUri, string Challenge, string? Nonce, string Scope, DateTime Expires);

    /// <summary>A signed RS256 JWT for the user: sub, name, rights, plus the extra claims given.</summary>
    public string Create(User user, string issuer, string audience, IDictionary<string, object>? extra = null)
    {
        var claims = new Dictionary<string, object> { ["sub"] = user.Id, ["name"] = user.Name, ["rights"] = user.Rights };
        foreach (var (k, v) in extra ?? new Dictionary<string, object>()) claims[k] = v;
        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = issuer, Audience = audience, Claims = claims, IssuedAt = DateTime.UtcNow,
            NotBefore = DateTime.UtcNow, Expires = DateTime.UtcNow.Add(Lifetime),
            SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.RsaSha256),
        });
    }
}

public static class SignIn
{
    const string Cookie = "velmelix_session";
    /// <summary>
    /// response_mode travels through the form but is never read: every redirect back to the app
    /// carries its values in the query string, whatever mode was asked for.
    /// </summary>
    static readonly string[] FlowFields = ["client_id", "redirect_uri", "response_type", "scope", "state", "nonce",
        "code_challenge", "code_challenge_method", "response_mode"];

    static string Issuer(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}";
    static string Enc(string? s) => WebUtility.HtmlEncode(s ?? "");
    static string Random() => Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));

    /// <summary>Only the app's own origin (setting AppOrigin) may receive codes and sign-out redirects.</summary>
    static bool Allowed(string? uri, IConfiguration cfg) =>
        Uri.TryCreate(uri, UriKind.Absolute, out var u) && Uri.TryCreate(cfg["AppOrigin"] ?? "http://localhost:5000", UriKind.Absolute, out var o)
        && u.Scheme == o.Scheme && u.Host == o.Host && u.Port == o.Port;

    static string WithQuery(string uri, params (string Key, string? Value)[] pairs)
    {
        var query = string.Join("&", pairs.Where(p => p.Value is not null).Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value!)}"));
        return query.Length == 0 ? uri : uri + (uri.Contains('?') ? "&" : "?") + query;
    }

    static IResult Form(Dictionary<string, string?> q, string? message = null) => Results.Content($"""
        <!DOCTYPE html>
        <html><head><meta charset="utf-8"><title>Sign in (stand-in)</title></head>
        <body style="font-family:sans-serif;max-width:22em;margin:4em auto">
        <h1>Sign in</h1><p><small>Sign-in stand-in: enter a user name from the seed data (e.g. anna or bela).</small></p>
        {(message is null ? "" : $"<p role=\"alert\" style=\"color:#b00\">{Enc(message)}</p>")}
        <form method="post" action="authorize">
        {string.Concat(FlowFields.Select(f => $"<input type=\"hidden\" name=\"{f}\" value=\"{Enc(q.GetValueOrDefault(f))}\">"))}
        <label>User name <input name="username" autofocus autocomplete="username"></label>
        <p><button name="action" value="signin">Sign in</button> <button name="action" value="cancel">Cancel</button></p>
        </form></body></html>
        """, "text/html; charset=utf-8");

    /// <summary>Checks the flow fields; null when they are usable, else the answer to give.</summary>
    static IResult? Check(Dictionary<string, string?> q, IConfiguration cfg)
    {
        // The redirect_uri is matched only by scheme, host and port, and client_id is never
        // checked against known clients, unlike OpenID Connect, where the redirect_uri must
        // exactly equal one registered for the client.
        if (!Allowed(q.GetValueOrDefault("redirect_uri"), cfg))
            return Results.BadRequest("redirect_uri missing or not of the app's origin (setting AppOrigin).");
        var uri = q["redirect_uri"]!;
        if (q.GetValueOrDefault("response_type") != "code")
            return Results.Redirect(WithQuery(uri, ("error", "unsupported_response_type"), ("state", q.GetValueOrDefault("state"))));
        // Only S256 passes here, though RFC 7636 also defines the plain method; plain is answered
        // with invalid_request.
        if (string.IsNullOrEmpty(q.GetValueOrDefault("code_challenge")) || q.GetValueOrDefault("code_challenge_method") != "S256")
            return Results.Redirect(WithQuery(uri, ("error", "invalid_request"),
                ("error_description", "PKCE with S256 is required"), ("state", q.GetValueOrDefault("state"))));
        return null;
    }

    static IResult IssueCode(Dictionary<string, string?> q, User user, Tokens tokens)
    {
        var code = Random();
        tokens.Codes[code] = new(user.Id, q.GetValueOrDefault("client_id") ?? "", q["redirect_uri"]!, q["code_challenge"]!,
            q.GetValueOrDefault("nonce"), q.GetValueOrDefault("scope") ?? "openid", DateTime.UtcNow.AddMinutes(5));
        return Results.Redirect(WithQuery(q["redirect_uri"]!, ("code", code), ("state", q.GetValueOrDefault("state"))));
    }

    static User? SessionUser(HttpContext ctx, Tokens tokens, Store store) =>
        ctx.Request.Cookies.TryGetValue(Cookie, out var sid) && tokens.Sessions.TryGetValue(sid, out var userId)
            ? store.UserById(userId) : null;

    public static void MapSignIn(this WebApplication app)
    {
        // The discovery document lists only endpoints; OpenID Connect Discovery also requires
        // response_types_supported, subject_types_supported and
        // id_token_signing_alg_values_supported, which this stub leaves out.
        app.MapGet("/.well-known/openid-configuration", (HttpRequest r) =>
        {
            var iss = Issuer(r);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = iss, ["authorization_endpoint"] = $"{iss}/connect/authorize",
                ["token_endpoint"] = $"{iss}/connect/token", ["userinfo_endpoint"] = $"{iss}/connect/userinfo",
                ["end_session_endpoint"] = $"{iss}/connect/endsession", ["jwks_uri"] = $"{iss}/.well-known/jwks",
            });
        });

        app.MapGet("/.well-known/jwks", (Tokens tokens) =>
        {
            var jwk = JsonWebKeyConverter.ConvertFromRSASecurityKey(tokens.Key);
            return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = jwk.Kid, n = jwk.N, e = jwk.E } } });
        });

        // GET: the flow starts here. With the session cookie the code is issued at once; prompt=none without it answers login_required.
        app.MapGet("/connect/authorize", (HttpContext ctx, IConfiguration cfg, Tokens tokens, Store store) =>
        {
            var q = ctx.Request.Query.ToDictionary(p => p.Key, p => (string?)p.Value.ToString());
            if (Check(q, cfg) is { } problem) return problem;
            // Only login and none change the flow; other prompt values such as consent or
            // select_account, and the max_age parameter, are not read.
            var prompt = q.GetValueOrDefault("prompt") ?? "";
            var user = SessionUser(ctx, tokens, store);
            if (user is not null && !prompt.Contains("login")) return IssueCode(q, user, tokens);
            if (prompt.Contains("none"))
                return Results.Redirect(WithQuery(q["redirect_uri"]!, ("error", "login_required"), ("state", q.GetValueOrDefault("state"))));
            return Form(q);
        });

        // POST: the form's answer.
        app.MapPost("/connect/authorize", async (HttpContext ctx, IConfiguration cfg, Tokens tokens, Store store) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            var q = form.ToDictionary(p => p.Key, p => (string?)p.Value.ToString());
            if (Check(q, cfg) is { } problem) return problem;
            if (q.GetValueOrDefault("action") == "cancel")
                return Results.Redirect(WithQuery(q["redirect_uri"]!, ("error", "access_denied"), ("state", q.GetValueOrDefault("state"))));
            var user = store.UserByName(q.GetValueOrDefault("username") ?? "");
            if (user is null) return Form(q, $"Unknown user name '{q.GetValueOrDefault("username")}'.");
            var sid = Random();
            tokens.Sessions[sid] = user.Id;
            ctx.Response.Cookies.Append(Cookie, sid, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, Path = "/" });
            return IssueCode(q, user, tokens);
        }).DisableAntiforgery();

        // No refresh_token is issued and no other grant is accepted, so renewal goes back through
        // /connect/authorize.
        app.MapPost("/connect/token", async (HttpContext ctx, Tokens tokens, Store store) =>
        {
            var f = await ctx.Request.ReadFormAsync();
            static IResult Fail(string error, string description) =>
                Results.Json(new { error, error_description = description }, statusCode: 400);
            if (f["grant_type"] != "authorization_code") return Fail("unsupported_grant_type", "Only authorization_code is supported.");
            if (!tokens.Codes.TryRemove(f["code"].ToString(), out var grant) || grant.Expires < DateTime.UtcNow)
                return Fail("invalid_grant", "Unknown or expired code.");
            if (grant.RedirectUri != f["redirect_uri"] || (!string.IsNullOrEmpty(f["client_id"]) && grant.ClientId != f["client_id"]))
                return Fail("invalid_grant", "redirect_uri or client_id differ from the authorize request.");
            var verifier = f["code_verifier"].ToString();
            if (verifier.Length == 0 || Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) != grant.Challenge)
                return Fail("invalid_grant", "PKCE code_verifier does not match the code_challenge.");
            var user = store.UserById(grant.UserId)!;
            var iss = Issuer(ctx.Request);
            var idExtra = new Dictionary<string, object>();
            if (grant.Nonce is { Length: > 0 }) idExtra["nonce"] = grant.Nonce;
            ctx.Response.Headers.CacheControl = "no-store";
            return Results.Json(new
            {
                access_token = tokens.Create(user, iss, "velmelix-api",
                    new Dictionary<string, object> { ["scope"] = grant.Scope, ["client_id"] = grant.ClientId }),
                id_token = tokens.Create(user, iss, grant.ClientId, idExtra),
                token_type = "Bearer",
                expires_in = (int)tokens.Lifetime.TotalSeconds,
                scope = grant.Scope,
            });
        }).DisableAntiforgery();

        app.MapMethods("/connect/userinfo", ["GET", "POST"], (ClaimsPrincipal user) => Results.Json(new
        {
            sub = user.FindFirstValue("sub"), name = user.FindFirstValue("name"), rights = user.FindFirstValue("rights"),
        })).RequireAuthorization();

        // id_token_hint is not read and post_logout_redirect_uri is matched by origin only, unlike
        // RP-Initiated Logout, where that URI must be registered; without an allowed URI a plain
        // page is shown.
        app.MapGet("/connect/endsession", (HttpContext ctx, IConfiguration cfg, Tokens tokens) =>
        {
            if (ctx.Request.Cookies.TryGetValue(Cookie, out var sid)) tokens.Sessions.TryRemove(sid, out _);
            ctx.Response.Cookies.Delete(Cookie, new CookieOptions { Path = "/" });
            var back = ctx.Request.Query["post_logout_redirect_uri"].ToString();
            return Allowed(back, cfg)
                ? Results.Redirect(WithQuery(back, ("state", ctx.Request.Query["state"].FirstOrDefault())))
                : Results.Content("<!DOCTYPE html><p>Signed out (sign-in stand-in).</p>", "text/html; charset=utf-8");
        });
    }
}
