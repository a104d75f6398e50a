// Stand-in for the id.net SDK's Idnet (the id.net service is not here): accounts, scores and per-user values held in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain in-process id.net: accounts registered during the run, sign-in against them, the
/// scene's IdnetGui opened on the matching state. No browser session exists, so AutoLogin finds
/// no user unless one saved locally is still signed in. A failed Login or Register is shown by
/// the IdnetGui (the window stays open) instead of reaching the callback.
/// </summary>
public partial class Idnet {
	private static Idnet instance;

	private class Account {
		public string Email;
		public string Password;
		public string Nickname;
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
	}

	private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
	private readonly List<Highscore> highscores = new List<Highscore>();
	private bool initialized;
	private IdnetGui gui;
	private Action<Exception> closedProfile;
	private Action<List<Highscore>, Exception> closedLeaderboard;
	private ClassFiniteStateMachine<IdnetGui.GuiState> watchedCfsm;

	/// <summary>
	/// The callback of the open LoginRegister window; CloseLoginRegisterGui hands it
	/// LoginRegisterException and clears it.
	/// </summary>
	public Action<Exception> ClosedLoginRegister;
	public Exception LoginRegisterException;

	public static Idnet I {
		get {
			if (instance == null) instance = new Idnet();
			return instance;
		}
	}

	/// <summary>
	/// Forgets accounts, scores, the user and open windows (between test runs).
	/// </summary>
	public static void Reset() {
		instance = null;
		User.Reset();
	}

	/// <summary>
	/// The scene's IdnetGui.
	/// </summary>
	public IdnetGui Gui {
		get {
			if (gui == null) gui = UnityEngine.Object.FindObjectOfType(typeof(IdnetGui)) as IdnetGui;
			return gui;
		}
	}

	/// <summary>
	/// Best score per user, highest first.
	/// </summary>
	public List<Highscore> Highscores {
		get { return highscores; }
	}

	public void Initialize(string appId) {
		initialized = true;
	}

	#region Sign in

	/// <summary>
	/// Calls back at once: the user saved locally if still signed in, else no user and no
	/// exception.
	/// </summary>
	public void AutoLogin(Action<User, Exception> callback) {
		if (!initialized) {
			if (callback != null) callback(null, NotInitialized());
			return;
		}
		bool signedIn = User.LoggedIn() || User.RestoreSavedSignIn();
		if (signedIn && !accounts.ContainsKey(User.Current.Email)) {
			AddAccount(User.Current.Email, null, User.Current.Nickname);
		}
		if (callback != null) callback(signedIn ? User.Current : null, null);
	}

	/// <summary>
	/// Closes the auto-login window if it is open.
	/// </summary>
	public void CloseAutoLoginGui() {
		IdnetGui g = Gui;
		if (g != null && !g.Cfsm.Changing && g.Cfsm.ActiveState is IdnetGui.AutoLoginState) {
			g.Cfsm.SetState<IdnetGui.ClosedState>();
		}
	}

	/// <summary>
	/// Opens the IdnetGui on LoginState and keeps the callback until CloseLoginRegisterGui.
	/// </summary>
	public void LoginRegister(Action<Exception> callback) {
		IdnetGui g = Gui;
		if (g == null) {
			if (callback != null) callback(new Exception("No IdnetGui in the scene"));
			return;
		}
		ClosedLoginRegister = callback;
		LoginRegisterException = null;
		g.Interactable = true;
		g.Cfsm.SetState<IdnetGui.LoginState>();
	}

	/// <summary>
	/// Closes the window (ClosedState) and hands ClosedLoginRegister the LoginRegisterException.
	/// </summary>
	public void CloseLoginRegisterGui() {
		Action<Exception> callback = ClosedLoginRegister;
		Exception exception = LoginRegisterException;
		ClosedLoginRegister = null;
		LoginRegisterException = null;
		IdnetGui g = Gui;
		if (g != null && !g.Cfsm.Changing) {
			g.Cfsm.SetState<IdnetGui.ClosedState>();
		}
		if (callback != null) callback(exception);
	}

	public void Login(string email, string password, Action<User, Exception> callback) {
		if (!initialized) {
			Fail(NotInitialized(), callback);
			return;
		}
		Account account;
		if (email == null || !accounts.TryGetValue(email, out account) || account.Password == null || account.Password != password) {
			Fail(new Exception("Invalid email or password"), callback);
			return;
		}
		User.SignIn(account.Email, account.Nickname);
		if (callback != null) callback(User.Current, null);
	}

	public void Register(string email, string password, string nickname, Action<User, Exception> callback) {
		if (!initialized) {
			Fail(NotInitialized(), callback);
			return;
		}
		if (string.IsNullOrEmpty(email) || accounts.ContainsKey(email)) {
			Fail(new Exception("Email has already been taken"), callback);
			return;
		}
		Account account = AddAccount(email, password, nickname);
		User.SignIn(account.Email, account.Nickname);
		if (callback != null) callback(User.Current, null);
	}

	/// <summary>
	/// Signs out; the callback may be null.
	/// </summary>
	public void Logout(Action<Exception> callback) {
		User.SignOut();
		if (callback != null) callback(null);
	}

	#endregion

	#region Profile and leaderboard

	/// <summary>
	/// Opens ProfileState; CloseProfileGui calls back.
	/// </summary>
	public void Profile(Action<Exception> callback) {
		IdnetGui g = Gui;
		Exception error = null;
		if (!User.LoggedIn()) error = new Exception("Not logged in");
		else if (g == null) error = new Exception("No IdnetGui in the scene");
		if (error != null) {
			if (callback != null) callback(error);
			return;
		}
		closedProfile = callback;
		g.Cfsm.SetState<IdnetGui.ProfileState>();
	}

	/// <summary>
	/// Closes the profile window if it is still open and calls the Profile callback.
	/// </summary>
	public void CloseProfileGui() {
		Action<Exception> callback = closedProfile;
		closedProfile = null;
		IdnetGui g = Gui;
		if (g != null && !g.Cfsm.Changing && g.Cfsm.ActiveState is IdnetGui.ProfileState) {
			g.Cfsm.SetState<IdnetGui.ClosedState>();
		}
		if (callback != null) callback(null);
	}

	/// <summary>
	/// Opens LeaderboardState over Highscores; calls back when that state is left.
	/// </summary>
	public void Leaderboard(Action<List<Highscore>, Exception> callback) {
		IdnetGui g = Gui;
		if (g == null) {
			if (callback != null) callback(null, new Exception("No IdnetGui in the scene"));
			return;
		}
		if (watchedCfsm != g.Cfsm) {
			watchedCfsm = g.Cfsm;
			g.Cfsm.Exited += GuiStateExited;
		}
		closedLeaderboard = callback;
		g.Cfsm.SetState<IdnetGui.LeaderboardState>();
	}

	private void GuiStateExited(IdnetGui.GuiState left) {
		if (!(left is IdnetGui.LeaderboardState) || closedLeaderboard == null) return;
		Action<List<Highscore>, Exception> callback = closedLeaderboard;
		closedLeaderboard = null;
		callback(highscores, null);
	}

	/// <summary>
	/// Records the signed-in user's score (kept when it beats their best).
	/// </summary>
	public void PostHighscore(int score, Action<Highscore, Exception> callback) {
		if (!User.LoggedIn()) {
			if (callback != null) callback(null, new Exception("Not logged in"));
			return;
		}
		Highscore entry = highscores.Find(h => string.Equals(h.Pid, User.Current.Email, StringComparison.OrdinalIgnoreCase));
		if (entry == null) {
			entry = new Highscore();
			entry.Pid = User.Current.Email;
			entry.Score = score;
			highscores.Add(entry);
		} else if (score > entry.Score) {
			entry.Score = score;
		}
		entry.Nickname = User.Current.Nickname;
		entry.UpdatedAtDt = DateTime.Now;
		highscores.Sort((a, b) => b.Score.CompareTo(a.Score));
		if (callback != null) callback(entry, null);
	}

	#endregion

	#region Per-user values

	public void Get<T>(string key, Action<KeyValuePair<string, T>, Exception> callback) {
		Account account = SignedInAccount();
		object value = null;
		Exception error = null;
		if (account == null) error = new Exception("Not logged in");
		else if (!account.Values.TryGetValue(key, out value)) error = new Exception("Key not found: " + key);
		else if (!(value is T)) error = new Exception("Key " + key + " does not hold a " + typeof(T).Name);
		if (callback == null) return;
		if (error != null) callback(new KeyValuePair<string, T>(key, default(T)), error);
		else callback(new KeyValuePair<string, T>(key, (T)value), null);
	}

	public void Post<T>(string key, T value, Action<T, Exception> callback) {
		Account account = SignedInAccount();
		if (account == null) {
			if (callback != null) callback(value, new Exception("Not logged in"));
			return;
		}
		account.Values[key] = value;
		if (callback != null) callback(value, null);
	}

	public void DeleteKey(string key, Action<string, Exception> callback) {
		Account account = SignedInAccount();
		Exception error = null;
		if (account == null) error = new Exception("Not logged in");
		else if (!account.Values.Remove(key)) error = new Exception("Key not found: " + key);
		if (callback != null) callback(key, error);
	}

	#endregion

	private Account AddAccount(string email, string password, string nickname) {
		Account account = new Account();
		account.Email = email;
		account.Password = password;
		account.Nickname = nickname ?? string.Empty;
		accounts[email] = account;
		return account;
	}

	private Account SignedInAccount() {
		if (!User.LoggedIn()) return null;
		Account account;
		accounts.TryGetValue(User.Current.Email, out account);
		return account;
	}

	private static ServerException NotInitialized() {
		return new ServerException("Idnet.I.Initialize was not called");
	}

	/// <summary>
	/// The scene's IdnetGui shows the error and stays open; without one the callback gets it.
	/// </summary>
	private void Fail(Exception error, Action<User, Exception> callback) {
		IdnetGui g = Gui;
		if (g != null) {
			ServerException serverError = error as ServerException;
			if (serverError != null) g.ServerException(serverError);
			else g.ApiException(error);
			return;
		}
		if (callback != null) callback(null, error);
	}
}
