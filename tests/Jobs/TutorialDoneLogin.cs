using Newtonsoft.Json.Linq;

namespace Tests
{
    // The login scenario with the tutorial done (every new-hand flag set), for jobs that start past it.
    public static class TutorialDoneLogin
    {
        // selfData: fields of SelfData to change ({} keeps Ayla's); specials: the server's special offers
        // (M2C_GetShopProduct type 7, prices of gem adventures, PvE costs) pushed with the main screen's data.
        public static string Scenario(string replies, string selfData = "{}", string specials = "", long systemSwitch = 0)
        {
            JObject scenario = JObject.Parse(JobRun.Login(replies));
            // SelfData lives in the fields of C2M_MapLogin's first reply.
            JObject login = (JObject)scenario["replies"]["C2M_MapLogin"][0]["fields"];
            // This is set before the merge, so a selfData carrying lFlag replaces it, as With does
            // with -1.
            login["SelfData"]["lFlag"] = 72057594037927935L;
            ((JObject)login["SelfData"]).Merge(JObject.Parse(selfData));
            // Each bit switches one system on. Bit 16 is the invite page in ShareTests, and 0
            // leaves all of them off.
            login["lSystemSwitch"] = systemSwitch;
            // With empty specials, no type-7 push is added to the main screen's data.
            if (specials.Length > 0)
                ((JArray)scenario["replies"]["C2M_LoadMainWndData"]).Add(JObject.Parse(
                    "{ \"protocol\": \"M2C_GetShopProduct\", \"fields\": { \"ProductType\": 7, \"specialProducts\": [ " + specials + " ] } }"));
            return scenario.ToString();
        }

        // The same with every flag of lFlag set and the replies of tests/Jobs/scenarios/NAME.
        public static string With(string name)
        {
            string replies = JobRun.Scenario("../../tests/Jobs/scenarios/" + name).Trim();
            // Drops the file's outer braces so its members join the other replies. The file must
            // begin with { and end with }.
            return Scenario(replies.Substring(1, replies.Length - 2), "{ \"lFlag\": -1 }");
        }
    }
}
