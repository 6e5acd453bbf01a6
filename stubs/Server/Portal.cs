// Stand-in for the game's portal server (licence check, serial code, SMS sign-in, announcement)
// under TORDEVEL/CEO/app/: not the real service. The licence is never granted.
using System;
using System.Collections.Generic;

/// <summary>Portal state; GameServer calls it under its lock. Replies follow DemoRegister's parsing.</summary>
class Portal
{
    readonly HashSet<string> registered = new HashSet<string>(StringComparer.Ordinal);
    readonly Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.Ordinal);
    readonly Random random = new Random();

    /// <summary>login3.php: never "Ok"; error,4 opens the registration form, error,3 the serial-code panel.</summary>
    public string Login(string device)
    {
        return device.Length > 0 && registered.Contains(device) ? "error,3" : "error,4";
    }

    /// <summary>active.php: every serial code is refused.</summary>
    public string Activate()
    {
        return "error,0";
    }

    /// <summary>phone.php: a phone of digits gets a 4-digit code, "texted" to this console.</summary>
    public string Phone(string phone)
    {
        if (!IsDigits(phone)) return "error:0";
        string code = random.Next(0, 10000).ToString("D4");
        codes[phone] = code;
        Console.WriteLine("SMS code for " + phone + ": " + code);
        return "OK";
    }

    public string IssuedCode(string phone)
    {
        return phone != null && codes.TryGetValue(phone, out string code) ? code : null;
    }

    /// <summary>info.php: required fields, then the code issued for that phone, then registers the device.</summary>
    public string Info(Dictionary<string, string> f)
    {
        foreach (string key in new[] { "device", "active", "phone", "name", "address", "age" })
        {
            if (!f.TryGetValue(key, out string v) || v.Trim().Length == 0) return "error:0";
        }
        if (IssuedCode(f["phone"]) != f["active"]) return "error:9";
        registered.Add(f["device"]);
        Console.WriteLine("registered device " + f["device"] + " (" + f["name"] + ", " + f["phone"] + ")");
        return "OK";
    }

    /// <summary>getPost.php: the announcement text shown in the game.</summary>
    public string Announcement()
    {
        return "歡迎來到學習樂園！這是伺服器替身的公告。";
    }

    static bool IsDigits(string s)
    {
        if (string.IsNullOrEmpty(s)) return false;
        foreach (char c in s)
        {
            if (c < '0' || c > '9') return false;
        }
        return true;
    }
}
