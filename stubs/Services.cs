// Stand-ins for the outside services: an ad network that plays rewarded videos (AdNetwork) and an
// app-store billing service (AppStore) that knows the prices and answers every purchase unpaid, unless
// a test sets answersPaid. What the player would see goes through Engine.Tell.
using System.Collections.Generic;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public enum AdResult { Finished, Skipped, Failed }

public static class AdNetwork
{
    public static bool available = true;
    public static AdResult outcome = AdResult.Finished;
    internal static void Reset() { available = true; outcome = AdResult.Finished; }

    public static bool IsReady(string placement) => available;

    public static void Show(string placement, System.Action<AdResult> done)
    {
        UnityEngine.Engine.Tell("Rewarded video (" + placement + ")");
        done?.Invoke(available ? outcome : AdResult.Failed);
    }
}

public static class AppStore
{
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>
    {
        { "IAP_GEM_PACK_SMALL", "$0.99" },
        { "IAP_GEM_PACK_MEDIUM", "$2.99" },
        { "IAP_GEM_PACK_BIG", "$4.99" },
        { "IAP_REMOVE_ADS", "$1.99" },
    };
    static readonly List<string> owned = new List<string>();

    // Only a test sets this.
    internal static bool answersPaid;
    internal static void Reset() { answersPaid = false; owned.Clear(); }

    public static void FetchPrices(string[] ids, System.Action<Dictionary<string, string>> done)
    {
        var found = new Dictionary<string, string>();
        foreach (string id in ids)
            if (prices.TryGetValue(id, out string price)) found[id] = price;
        done?.Invoke(found);
    }

    public static void Purchase(string id, System.Action<bool> done)
    {
        bool known = prices.TryGetValue(id, out string price);
        bool paid = answersPaid && known;
        UnityEngine.Engine.Tell("Store: buy " + id + (known ? " for " + price : "") + (paid ? " – paid" : " – not paid"));
        if (paid && id == "IAP_REMOVE_ADS" && !owned.Contains(id)) owned.Add(id);
        done?.Invoke(paid);
    }

    public static void Restore(System.Action<List<string>> done)
    {
        UnityEngine.Engine.Tell("Store: restore purchases (" + owned.Count + " owned)");
        done?.Invoke(new List<string>(owned));
    }
}
