// Stand-in for the back end and the OpenID Connect sign-in service (neither can be had here).
// Start: dotnet run --project stubs/VelmelixApi (listens on the "Urls" setting, http://localhost:5100).
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.IdentityModel.Tokens;
using VelmelixApi;

var builder = WebApplication.CreateBuilder(args);

var seedPath = new[] { AppContext.BaseDirectory, builder.Environment.ContentRootPath }
    .Select(dir => Path.Combine(dir, "seed.json")).FirstOrDefault(File.Exists)
    ?? throw new FileNotFoundException("seed.json not found beside the stand-in.");
builder.Services.AddSingleton(_ => Store.Load(seedPath));
var tokens = new Tokens();
builder.Services.AddSingleton(tokens);

builder.Services.AddCors();
builder.Services.AddOptions<CorsOptions>().Configure<IConfiguration>((o, cfg) => o.AddDefaultPolicy(p => p
    .WithOrigins(cfg["AppOrigin"] ?? "http://localhost:5000")
    .AllowAnyMethod()
    .WithHeaders("Authorization", "Content-Type")));

builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    o.MapInboundClaims = false;
    o.TokenValidationParameters = new TokenValidationParameters
    {
        IssuerSigningKey = tokens.Key,
        ValidAlgorithms = [SecurityAlgorithms.RsaSha256],
        ValidateIssuer = false,
        ValidateAudience = false,
        NameClaimType = "name",
    };
});
builder.Services.AddAuthorization();

var app = builder.Build();
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();
app.MapSignIn();
app.MapApi();
app.Run();
