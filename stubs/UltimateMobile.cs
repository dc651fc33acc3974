// Stand-in for the Ultimate Mobile plug-in: game services, billing and native popups. Not the
// services: billing answers unpaid (only a test's own MarkPaid call may mark a product paid), and
// each event prints one line. Popups stay on show until an action or a dismiss is pressed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
        internal static void Reset() { instance = null; }
    }
}

public class UM_GameServiceManager
{
    public static event Action OnPlayerConnected, OnPlayerDisconnected;
    public bool IsConnected;
    public readonly HashSet<string> achievements = new HashSet<string>();
    public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    /// <summary>
    /// Connects at once and raises the event with no sign-in step, unlike the platform's game
    /// services.
    /// </summary>
    public void Connect() { IsConnected = true; OnPlayerConnected?.Invoke(); }
    public void UnlockAchievement(string id) { if (achievements.Add(id)) Runtime.Print("[games] achievement unlocked " + id); }
    public void SubmitScore(string board, long score)
    {
        if (!scores.TryGetValue(board, out var best) || score > best) scores[board] = score;
        Runtime.Print($"[games] score {score} submitted to {board}");
    }
    public void ShowAchievementsUI() => Runtime.Print("[games] achievements: " + string.Join(", ", achievements));
    public void ShowLeaderBoardsUI()
    {
        var rows = new List<string>();
        foreach (var s in scores) rows.Add(s.Key + " " + s.Value);
        Runtime.Print("[games] leaderboards: " + string.Join(", ", rows));
    }

    internal static void Reset() { OnPlayerConnected = OnPlayerDisconnected = null; SA.Common.Pattern.Singleton<UM_GameServiceManager>.Reset(); }
}

public class UM_BillingConnectionResult { public bool isSuccess; }
public class UM_InAppProduct { public string id; }
public class GooglePurchaseTemplate { public string PackageName, SKU, Token; }
public class UM_PurchaseResult { public bool isSuccess; public UM_InAppProduct product; public GooglePurchaseTemplate Google_PurchaseInfo; }

public class UM_InAppPurchaseManager
{
    public static UM_InAppPurchaseManager Client { get; private set; } = new UM_InAppPurchaseManager();
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public bool IsConnected;
    readonly HashSet<string> paid = new HashSet<string>();

    // For tests only: the billing service would say this product was paid.
    public void MarkPaid(string productId) => paid.Add(productId);

    public void Connect()
    {
        IsConnected = true;
        Runtime.Print("[billing] connected");
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        bool ok = paid.Contains(productId);
        Runtime.Print("[billing] purchase " + productId + (ok ? ": paid" : ": not paid"));
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult
        {
            isSuccess = ok,
            product = new UM_InAppProduct { id = productId },
            Google_PurchaseInfo = new GooglePurchaseTemplate { PackageName = "stand-in", SKU = productId, Token = ok ? Guid.NewGuid().ToString("N") : "" }
        });
    }

    public bool IsProductPurchased(string productId) => paid.Contains(productId);

    internal static void Reset() { Client = new UM_InAppPurchaseManager(); }
}

public static class MNP
{
    /// <summary>
    /// Shows nothing here, where the plug-in puts a native loading indicator on screen until
    /// HidePreloader.
    /// </summary>
    public static void ShowPreloader(string title, string message) { }
    public static void HidePreloader() { }
}

public class MNPopup
{
    public static readonly List<MNPopup> shown = new List<MNPopup>();
    public readonly string title, message;
    public readonly List<(string name, Action action)> actions = new List<(string, Action)>();
    Action dismiss;

    public MNPopup(string title, string message) { this.title = title; this.message = message; }
    public void AddAction(string name, Action action) => actions.Add((name, action));
    public void AddDismissListener(Action listener) => dismiss = listener;
    public void Show()
    {
        shown.Add(this);
        var names = new List<string>();
        foreach (var a in actions) names.Add(a.name);
        Runtime.Print($"[popup] {title}: {message} [{string.Join(", ", names)}]");
    }

    // Presses an action of this popup (null: dismisses it); the popup closes.
    public bool Press(string name)
    {
        if (name == null) { shown.Remove(this); dismiss?.Invoke(); return true; }
        foreach (var a in actions) if (a.name == name) { shown.Remove(this); a.action?.Invoke(); return true; }
        return false;
    }

    internal static void Reset() => shown.Clear();
}
