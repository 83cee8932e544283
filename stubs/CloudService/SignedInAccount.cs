// Stands in for the maker's account API of a signed-in app: the account's details, the web policies its mandator grants (Data/Policies.json) and the check of its known devices.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class SignedInAccount
    {
        public record KnownDevice(string DeviceIdentifier, string DeviceName, int DeviceType);

        public static void Map(WebApplication app, string seedFolder, Accounts accounts)
        {
            var policies = JsonSerializer.Deserialize<Dictionary<int, List<string>>>(File.ReadAllText(Path.Combine(seedFolder, "Policies.json")));

            app.MapGet("/api/Accounts/details", (HttpRequest request) =>
                accounts.BearerAccount(request) is { } account ? Results.Ok(new { Item = accounts.Details(account) }) : Results.Unauthorized());

            app.MapGet("/api/Accounts/permission", (HttpRequest request) =>
            {
                if (accounts.BearerAccount(request) is not { } account)
                    return Results.Unauthorized();
                var list = policies.TryGetValue(account.MandatorId, out var granted) ? granted : new List<string>();
                return Results.Ok(new { List = list, list.Count });
            });

            // The app asks before its device is marked known, which is when it sends no token: the account is then the one
            // signing in, the account that last passed the password check. 401: the device is not one the account was used on.
            Account DeviceOwner(HttpRequest request, string deviceIdentifier) =>
                (accounts.BearerAccount(request) ?? accounts.Find(accounts.LastChecked)) is { } account &&
                deviceIdentifier != null && account.Devices.ContainsKey(deviceIdentifier)
                    ? account
                    : null;

            app.MapPost("/api/KnownDevices/validate", (KnownDevice body, HttpRequest request) =>
                DeviceOwner(request, body.DeviceIdentifier) != null ? Results.Ok() : Results.Unauthorized());

            // The confirmation mail goes to the device's account.
            app.MapPost("/api/KnownDevices/resendconfirmationmail", (string knownDeviceIdentifier, HttpRequest request) =>
                DeviceOwner(request, knownDeviceIdentifier) != null ? Results.Ok() : Results.NotFound());
        }
    }
}
