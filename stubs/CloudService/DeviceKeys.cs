// Stands in for the maker's device key service: each signed-in account's key items (the key ring the app syncs) kept in the data folder, joined with the app's by the key sync contract's own rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;
using Tools.Service.Contract.KeySync.Helper;

namespace JalvaVio.CloudService
{
    public class DeviceKeys
    {
        private readonly string _file;
        private readonly Dictionary<string, List<KeyItemDto>> _keyItems;

        public DeviceKeys(string file)
        {
            _file = file;
            // By the account's email.
            _keyItems = new Dictionary<string, List<KeyItemDto>>(
                File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, List<KeyItemDto>>>(File.ReadAllText(file)) : new Dictionary<string, List<KeyItemDto>>(),
                StringComparer.OrdinalIgnoreCase);
        }

        public void Map(WebApplication app, Func<HttpRequest, Account> bearerAccount)
        {
            // A sync is needed while the app's key items differ from the account's as the app keeps them after a sync.
            app.MapGet("/api/DeviceKeys/isKeySyncRequired", (int version, string hash, HttpRequest request) =>
                Answer(bearerAccount(request), items => new IsKeySyncRequiredResponse
                {
                    Success = true, KeySyncErrorStatus = KeySyncErrorStatus.None, IsKeySyncRequired = hash != KeySyncHasher.GetSHA256Hash(AsSynced(items))
                }));

            // The app gets the items it lacks or holds older parts of; it is asked for those it holds newer parts of.
            app.MapPost("/api/DeviceKeys/getKeySyncItems", (GetKeySyncItemsRequest body, HttpRequest request) =>
                Answer(bearerAccount(request), items =>
                {
                    var sent = (body.KeySyncItems ?? new List<KeySyncItemDto>()).ToDictionary(i => i.SerialNumber);
                    return new GetKeySyncItemsResponse
                    {
                        Success = true,
                        KeySyncErrorStatus = KeySyncErrorStatus.None,
                        KeyItems = items.Where(i => sent.TryGetValue(i.SerialNumber, out var own) ? Newer(i, own) : !i.Deleted).ToList(),
                        RequiredKeyItemSerialNumbers = sent.Values
                            .Where(own => items.FirstOrDefault(i => i.SerialNumber == own.SerialNumber) is not { } item || Newer(own, item))
                            .Select(own => own.SerialNumber).ToList()
                    };
                }));

            app.MapPost("/api/DeviceKeys/setKeySyncItems", (SetKeySyncItemsRequest body, HttpRequest request) =>
                Answer(bearerAccount(request), items =>
                {
                    foreach (var incoming in body.KeyItems ?? new List<KeyItemDto>())
                    {
                        var index = items.FindIndex(i => i.SerialNumber == incoming.SerialNumber);
                        if (index < 0)
                            items.Add(incoming);
                        else
                            items[index] = KeySyncHelper.MergeKeyItemsToMostRecent(items[index], incoming);
                    }

                    File.WriteAllText(_file, JsonSerializer.Serialize(_keyItems, Program.DataFileOptions));
                    return new SetKeySyncItemsResponse { Success = true, KeySyncErrorStatus = KeySyncErrorStatus.None };
                }));
        }

        private IResult Answer<T>(Account account, Func<List<KeyItemDto>, T> answer)
        {
            if (account == null)
                return Results.Unauthorized();
            lock (_keyItems)
            {
                if (!_keyItems.TryGetValue(account.Email, out var items))
                    _keyItems[account.Email] = items = new List<KeyItemDto>();
                return Results.Ok(new { Item = answer(items) });
            }
        }

        /// <summary>
        /// A copy of the items as the app keeps them after a successful sync: without deleted items and deleted parts.
        /// </summary>
        private static IEnumerable<KeyItemDto> AsSynced(List<KeyItemDto> items)
        {
            var copy = JsonSerializer.Deserialize<List<KeyItemDto>>(JsonSerializer.Serialize(items));
            var cleanUp = KeySyncHelper.GetAllKeyItemsToCleanUpAfterSuccessfulSync(copy);
            return copy.Except(cleanUp.CleanedUpKeyItemsToDelete);
        }

        /// <summary>
        /// Whether the first copy of a key item has a part that the second lacks or changed earlier.
        /// </summary>
        private static bool Newer(object first, object second)
        {
            var dates = ChangeDates(second);
            return ChangeDates(first).Any(part => !dates.TryGetValue(part.Key, out var date) || part.Value > date);
        }

        // The change dates of a key item (KeyItemDto or the app's KeySyncItemDto, which name them alike) by part.
        private static Dictionary<string, DateTime> ChangeDates(object keyItem)
        {
            var json = JsonSerializer.SerializeToElement(keyItem);
            var dates = new Dictionary<string, DateTime> { ["Item"] = json.GetProperty("LastChangeDateUtc").GetDateTime() };
            foreach (var part in new[] { "TcpIpInfo", "BluetoothInfo", "DefaultUserInfo" })
            {
                if (json.GetProperty(part).ValueKind == JsonValueKind.Object)
                    dates[part] = json.GetProperty(part).GetProperty("LastChangeDateUtc").GetDateTime();
            }

            if (json.GetProperty("UserInfos").ValueKind == JsonValueKind.Array)
            {
                foreach (var user in json.GetProperty("UserInfos").EnumerateArray())
                    dates["User " + user.GetProperty("Username").GetString()] = user.GetProperty("LastChangeDateUtc").GetDateTime();
            }

            return dates;
        }
    }
}
