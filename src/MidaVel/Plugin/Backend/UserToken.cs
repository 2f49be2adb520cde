/*
 * Parses a JSON web token's payload into an id, a role and issue/expiry times, and judges whether
 * the token is still usable. Create is the only way to build one and returns null for empty or
 * undecodable input, so callers must null-check.
 */
using System;
using MidaVel.Plugin.LitJson;

namespace MidaVel.Plugin.Backend
{
    public class UserToken
    {
        private long IssuedAt;
        private long ExpiryDate;

        public string Id { get; private set; }
        public string Role { get; set; }
        private string rawData;

        private UserToken() { }

        public static UserToken Create(string tokenData)
        {
            if (string.IsNullOrEmpty(tokenData)) return null;

            try
            {
                // A token wrapped as a JSON object under "JWT" is unwrapped first, and the inner
                // token is what rawData and ToString keep.
                if (tokenData.StartsWith("{\"JWT\":"))
                {
                    //Legacy format:
                    var parsedJson = JsonMapper.ToObject(tokenData);
                    tokenData = parsedJson["JWT"].ToString();
                }

                string[] split = tokenData.Split('.');
                // The second dot-separated segment is the payload; a token without one throws here
                // and ends in the catch.
                string raw = trueBase64Decode(split[1]);

                var json = JsonMapper.ToObject(raw);

                var res = new UserToken
                {
                    rawData = tokenData,
                    Id = json["id"].ToString(),
                    Role = json["role"].ToString(),
                    IssuedAt = Convert.ToInt64(json["iat"].ToString()),
                    ExpiryDate = Convert.ToInt64(json["exp"].ToString())
                };

                return res;
            }
            catch (Exception e)
            {
                PVLog.LogError("Could not decode the web token.\n" + e.Message);
                return null;
            }
        }

        private static string trueBase64Decode(string data)
        {
            var result = data;
            // Converts base64url characters to standard base64 and pads to a multiple of four: a
            // 10-character segment gets two '=' to reach 12.
            result = result.Trim().Replace(" ", "+").Replace('-', '+').Replace('_', '/');
            if (result.Length%4 > 0)
            {
                result = result.PadRight(result.Length + 4 - result.Length%4, '=');
            }

            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(result));
        }

        public bool IsValid()
        {
            if (string.IsNullOrEmpty(Id)) return false;
            if (ExpiryDate < IssuedAt) return false;
            // A token counts as invalid once half its lifetime has passed: with iat 1000 and exp
            // 5000 it stops being valid after time 3000.
            if (PVSettings.getTime() > IssuedAt + (ExpiryDate - IssuedAt)/2) return false;
            return true;
        }

        public bool HasPVUser
        {
            get { return Role != "unknown_user"; }
        }


        public override string ToString()
        {
            return rawData;
        }
    }
}
