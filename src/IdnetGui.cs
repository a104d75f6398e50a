/*
 * Draws a sign-in, registration, profile and leaderboard panel with Unity's immediate-mode GUI,
 * driven by a finite state machine of nested GuiState classes. Awake registers one instance of
 * each state and starts in ClosedState. Update forwards to Cfsm.UpdateActiveState, and OnGUI asks
 * the active state to draw itself through ShowGui, which paints the shared frame and calls that
 * state's CustomGui. All states share this component's fields: Interactable gates controls and
 * shows the loading image, StatusText and StatusTextColor feed the status label, PasswordField
 * holds the typed password, and ScreenMiddle anchors every Rect. useGUILayout doubles as the
 * visibility switch; ClosedState clears it and OnGUI checks it.
 */
using System;
using System.Collections;

using UnityEngine;

    public class IdnetGui : MonoBehaviour
    {
        /// <summary>
        /// This is not the literal screen centre: UpdateScreenCenter offsets it so that the
        /// 310-wide frame, drawn from ScreenMiddle.x - 60, lands centred.
        /// </summary>
        public Vector2 ScreenMiddle;          // use this to center your gui around, so it will adjust to resolution change

        public Texture2D CloseButtonTexture;
        /// <summary>
        /// ShowGui draws this only while Interactable is false.
        /// </summary>
        public Texture LoadingImage;          // when login waits for response from the internet
        public Texture2D ResponseImage;

        public GUISkin Skin;

        public Texture CompanyLogo;

        public Font Font;
		
		/// <summary>
		/// These styles go straight to GUI.Button and GUI.Label: loginButStyle for the main action
		/// button, linkStyle for text links and the logo, responseStyle for the status label, and
		/// leaderboardeStyle for leaderboard rows.
		/// </summary>
		public GUIStyle statusStyle;				
		public GUIStyle loginButStyle;				
		public GUIStyle linkStyle;	
		public GUIStyle responseStyle;				
		public GUIStyle leaderboardeStyle;	

        /// <summary>
        /// False while a request is pending, which disables the state's controls and shows
        /// LoadingImage. ServerException, ApiException, ClosingState and AutoLoginState.Exit set it
        /// back to true.
        /// </summary>
        public bool Interactable = true;

        /// <summary>
        /// Holds one instance per state type, registered in Awake; states switch to one another
        /// with SetState&lt;T&gt;.
        /// </summary>
        public ClassFiniteStateMachine<GuiState> Cfsm = new ClassFiniteStateMachine<GuiState>();

        /// <summary>
        /// The Login, Register, Profile, Leaderboard and AutoLogin states overwrite this in Enter,
        /// while ClosingState appends to it.
        /// </summary>
        public string    StatusText = string.Empty;

		/// <summary>
		/// Writes through to responseStyle instead of storing a colour, so the colour stays in that
		/// GUIStyle until the next assignment.
		/// </summary>
		public Color StatusTextColor{ get{return responseStyle.normal.textColor;} set{responseStyle.normal.textColor = value;} }

        /// <summary>
        /// Nothing in the states clears this, so a typed password survives switching between the
        /// login and register states.
        /// </summary>
        [HideInInspector]
        public string PasswordField = string.Empty;

        #region Unity Lifecycle

        void Awake()
        {
            // Every state is added before SetState, so the initial ClosedState, which hides the
            // panel, is already registered.
            Cfsm.AddState(new ClosedState(this));
            Cfsm.AddState(new ClosingState(this));
            Cfsm.AddState(new AutoLoginState(this));
            Cfsm.AddState(new LoginState(this));
            Cfsm.AddState(new RegisterState(this));
            Cfsm.AddState(new ProfileState(this));
            Cfsm.AddState(new LeaderboardState(this));

            Cfsm.SetState<ClosedState>();
        }

        void Update()
        {
            // For a GuiState, this is where ScreenMiddle follows resolution changes while the
            // panel is visible.
            Cfsm.UpdateActiveState();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Completion handler passed to Idnet.I.Login and Register; the user argument is not read.
        /// The exception, null or not, is stored on Idnet.I before CloseLoginRegisterGui is called,
        /// so it is already set when that call runs. Nothing happens when ClosedLoginRegister is
        /// null.
        /// </summary>
        public void LoginRegisterGuiCallback(Idnet.User user, Exception exception)
        {
            if (Idnet.I.ClosedLoginRegister == null)
            {
                return;
            }

            Idnet.I.LoginRegisterException = exception;
            Idnet.I.CloseLoginRegisterGui();
        }

        #endregion

        public void UpdateScreenCenter()
        {
            // Shifts the true centre 95 left and 3 up. At 1920x1080 this gives (865, 537), and the
            // frame then spans x 805 to 1115, centred on 960.
            ScreenMiddle = new Vector2(Screen.width * 0.5f - 95, Screen.height * 0.5f - 3);
        }

        void OnGUI()
        {
            // ClosedState clears useGUILayout, so this early return is what hides the whole panel.
            if (!useGUILayout)
            {
                return;
            }

            GuiState guiState = Cfsm.ActiveState;

            // Nothing is drawn while no state is active.
            if (guiState == null)
            {
                return;
            }

            guiState.ShowGui();
        }

        #region Exception Handling

        public void ServerException(ServerException serverException)
        {
            // The argument is not read: every server failure gets the same red message, and the
            // controls are re-enabled for another attempt.
            Interactable = true;
            StatusTextColor = Color.red;
            StatusText = "Please check your connection. The server may be down for maintenance.";
        }

        public void ApiException(Exception exception)
        {
            Interactable = true;
            StatusTextColor = Color.red;
            // For example, a message of Invalid password becomes Invalid password.. Please try
            // again.
            StatusText = exception.Message + ".. Please try again.";
        }

        #endregion

        #region Gui Fields

        /// <summary>
        /// Stacks labelled rows downward from ScreenMiddle.y - yOffset, 30 pixels apart. With the
        /// defaults, email sits at -65 and password at -35; adding the nickname row pushes password
        /// to -5. In readOnly mode the text fields are still drawn, but their edits are discarded
        /// and the password row is left out.
        /// </summary>
        void EmailNicknamePasswordFields(int yOffset = 65, bool includeNicknameField = false, bool readOnly = false)
        {
            GUI.enabled = Interactable;

            GUI.Label(new Rect(ScreenMiddle.x - 40, ScreenMiddle.y - yOffset, 95, 22), "Email");
            // TextField returns the edited text on each GUI event, so writing it back to the
            // current user is what makes typing stick.
            string newEmail = GUI.TextField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22), Idnet.User.Current.Email);
            if (!readOnly)
            {
                Idnet.User.Current.Email = newEmail;
            }

            yOffset -= 30;

            if (includeNicknameField)
            {
                GUI.Label(new Rect(ScreenMiddle.x - 50, ScreenMiddle.y - yOffset, 95, 22), "Nickname");
                string newNickname = GUI.TextField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22), Idnet.User.Current.Nickname);
                if (!readOnly)
                {
                    Idnet.User.Current.Nickname = newNickname;
                }
                yOffset -= 30;
            }

            if (!readOnly)
            {
                GUI.Label(new Rect(ScreenMiddle.x - 40, ScreenMiddle.y - yOffset, 95, 22), "Password");
                // The password is kept only in PasswordField and is masked with asterisks.
                PasswordField = GUI.PasswordField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22), PasswordField, '*');
            }
        }

		#endregion
        #region States

        /// <summary>
        /// Shown while browser login runs. Enter locks the controls and CustomGui draws nothing, so
        /// the frame shows only the status text and loading image. Exit unlocks the controls and
        /// calls Idnet.I.CloseAutoLoginGui.
        /// </summary>
        public class AutoLoginState : GuiState
        {
            public AutoLoginState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return "Browser Auto-Login"; } }

            protected override void Enter()
            {
                Gui.StatusTextColor = Color.grey;
                Gui.StatusText = "Attempting to login using the browser. Please wait.";
                Gui.Interactable = false;
            }

            protected override void CustomGui()
            { 
            }

            protected override void Exit()
            {
                Gui.Interactable = true;
                Idnet.I.CloseAutoLoginGui();
            }
        }

        public class LoginState : GuiState
        {
            public LoginState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return "ID.NET Login"; } }

            protected override void Enter()
            {
                Gui.StatusTextColor = Color.grey;
                Gui.StatusText = string.Empty;
            }

            protected override void CustomGui()
            {
				
				// ShowGui has already set GUI.skin to Gui.Skin, so these settings are written into
				// that skin.
				GUI.skin.settings.selectionColor = Color.grey;
				GUI.skin.settings.doubleClickSelectsWord = true;
				GUI.skin.settings.cursorFlashSpeed = 1.0f;
				
                Gui.EmailNicknamePasswordFields();

                // Login needs at least five characters in both email and password; a
                // four-character password keeps the button disabled.
                GUI.enabled = Gui.Interactable && Idnet.User.Current.Email.Length > 4 && Gui.PasswordField.Length > 4;

                // Interactable is not cleared here; the outcome arrives through
                // LoginRegisterGuiCallback.
                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y - 5, 170, 30), "LOGIN", Gui.loginButStyle))
                { Idnet.I.Login(Idnet.User.Current.Email, Gui.PasswordField, Gui.LoginRegisterGuiCallback); }

                // Restores the normal gate so that the links below do not inherit the length
                // check.
                GUI.enabled = Gui.Interactable;

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 30, 80, 15), "Forgot Password?", Gui.linkStyle))
                { Application.OpenURL("https://www.id.net/accounts/password/new"); }

                GUI.Label(new Rect(Gui.ScreenMiddle.x - 45, Gui.ScreenMiddle.y + 45, 160, 20), "Don't have an account?");

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 110, Gui.ScreenMiddle.y + 49, 125, 18), "Create an Account", Gui.linkStyle))
                { Gui.Cfsm.SetState<RegisterState>(); }
            }

            /// <summary>
            /// Leaving this state saves the current user, including any email typed here.
            /// </summary>
            protected override void Exit()
            { Idnet.User.Current.SaveLocally(); }
        }

        public class RegisterState : GuiState
        {
            public RegisterState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return "Register"; } }
				

            protected override void Enter()
            {
                Gui.StatusTextColor = Color.grey;
                Gui.StatusText = "id.net account registration. Please enter your details below.";
            }

            protected override void CustomGui()
            {
                Gui.EmailNicknamePasswordFields(65, true);

                // Registration also requires a nickname of at least two characters.
                GUI.enabled = Gui.Interactable && Idnet.User.Current.Email.Length > 4 && Idnet.User.Current.Nickname.Length > 1 && Gui.PasswordField.Length > 4;

                // Placed at +25, just below the password row that the nickname field pushed down
                // to -5.
                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 25, 170, 30), "REGISTER", Gui.loginButStyle))
                { Idnet.I.Register(Idnet.User.Current.Email, Gui.PasswordField, Idnet.User.Current.Nickname, Gui.LoginRegisterGuiCallback); }

                GUI.enabled = Gui.Interactable;

                GUI.Label(new Rect(Gui.ScreenMiddle.x - 45, Gui.ScreenMiddle.y + 75, 160, 20), "Already have an account?");

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 120, Gui.ScreenMiddle.y + 78, 120, 18),  "Go Back", Gui.linkStyle))
                { Gui.Cfsm.SetState<LoginState>(); }
            }

            protected override void Exit()
            { Idnet.User.Current.SaveLocally(); }
        }

        /// <summary>
        /// Shows the email and nickname read-only and offers a logout button.
        /// </summary>
        public class ProfileState : GuiState
        {
            public ProfileState(IdnetGui gui) : base(gui)
            { }

            protected override void Enter()
            {
                Gui.StatusTextColor = Color.grey;
                Gui.StatusText = "You are logged into to id.net.";
            }

            public override string Title
            {
                get { return "PROFILE"; }
            }

            protected override void CustomGui()
            {
                Gui.EmailNicknamePasswordFields(65, true, true);

                GUI.enabled = Gui.Interactable;

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 25, 170, 30), "LOGOUT", Gui.loginButStyle))
                {
                    // Logout gets null instead of a callback, and the state moves to ClosingState
                    // straight away without waiting for a result.
                    Idnet.I.Logout(null);
                    Gui.Cfsm.SetState<ClosingState>();
                }
            }

            protected override void Exit()
            {
                Idnet.I.CloseProfileGui();
            }
        }

        /// <summary>
        /// Pages through Idnet.I.Highscores ten entries at a time. _highscoresIndex is the first
        /// index shown and is reset to zero in Enter.
        /// </summary>
        public class LeaderboardState : GuiState
        {
            private const int HIGHSCORES_PER_PAGE = 10;
            private int _highscoresIndex;

            public LeaderboardState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return "Leaderboard"; } }
				

            protected override void Enter()
            {
                Gui.StatusTextColor = Color.grey;
                Gui.StatusText = string.Empty;
                _highscoresIndex = 0;
            }

            protected override void CustomGui()
            {
                DisplayHighscores(Idnet.I.Highscores, _highscoresIndex);
            }

            /// <summary>
            /// Throws when startIndex is past the end; startIndex equal to Count is allowed and
            /// draws no rows. With 25 scores and startIndex 20, endIndex is min(30, 25) = 25, so
            /// rows 21 to 25 are drawn, the counter reads 21 / 25, Previous is enabled and Next is
            /// not.
            /// </summary>
            private void DisplayHighscores(System.Collections.Generic.List<Highscore> highscores, int startIndex)
            {
                if (startIndex > highscores.Count)
                {
                    throw new ArgumentOutOfRangeException("startIndex");
                }

                int endIndex = startIndex + HIGHSCORES_PER_PAGE;
                endIndex = Mathf.Min(endIndex, highscores.Count);

                // Rows start 88 above ScreenMiddle.y and move down 18 each, so a full page of ten
                // ends 74 below it.
                int y = 88;
                const int offsetY = 18;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string nickname = highscores[i].Nickname;

                    if (string.IsNullOrEmpty(nickname))
                    {
                        nickname = "Anonymous";
                    }

                    // Row numbers are one-based list positions.
                    GUI.Label(new Rect(Gui.ScreenMiddle.x - 45, Gui.ScreenMiddle.y - y, 135, 18), (i + 1) + ": " + nickname, Gui.leaderboardeStyle);
                    GUI.Label(new Rect(Gui.ScreenMiddle.x + 90, Gui.ScreenMiddle.y - y, 70, 18), highscores[i].Score.ToString(), Gui.leaderboardeStyle);
                    // ToShortDateString formats the date with the current culture.
                    GUI.Label(new Rect(Gui.ScreenMiddle.x + 170, Gui.ScreenMiddle.y - y, 70, 18), highscores[i].UpdatedAtDt.ToShortDateString(), Gui.leaderboardeStyle);

                    y -= offsetY;
                }

                // Previous is enabled only after the first page, and Next only while entries
                // remain beyond endIndex.
                GUI.enabled = Gui.Interactable && startIndex > 0;

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x - 30, Gui.ScreenMiddle.y + 100, 135, 18), "Previous", Gui.linkStyle))
                {
                    // This pass already received startIndex, so the new index first shows on the
                    // next OnGUI call.
                    _highscoresIndex -= HIGHSCORES_PER_PAGE;
                }

                GUI.enabled = Gui.Interactable;
                GUI.Label(new Rect(Gui.ScreenMiddle.x + 70, Gui.ScreenMiddle.y + 99, 135, 18), (startIndex + 1) + " / " + endIndex);

                GUI.enabled = Gui.Interactable && endIndex < highscores.Count;

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 150, Gui.ScreenMiddle.y + 100, 95, 18), "Next", Gui.linkStyle))
                {
                    _highscoresIndex += HIGHSCORES_PER_PAGE;
                }

                GUI.enabled = Gui.Interactable;
            }
        }


        /// <summary>
        /// Hides the panel by clearing useGUILayout in Enter, which both OnGUI and GuiState.Update
        /// check; Exit sets it back.
        /// </summary>
        public class ClosedState : GuiState
        {
            public ClosedState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return string.Empty; } }

            protected override void Enter()
            {
                Gui.useGUILayout = false;
            }

            protected override void Exit()
            {
                Gui.useGUILayout = true;
            }

            protected override void CustomGui()
            { }
        }

        public class ClosingState : GuiState
        {
            public ClosingState(IdnetGui gui) : base(gui)
            { }

            public override string Title
            { get { return "Idnet"; } }

            protected override void Enter()
            {
                // Appends instead of replacing, so the previous status text stays in front.
                Gui.StatusText += ".. Connecting ..";
                Gui.Interactable = true;
                // GuiState is not a MonoBehaviour, so the coroutine has to run on the owning
                // component.
                Gui.StartCoroutine(CR_MoveToClosedState());
            }

            /// <summary>
            /// Adds one dot every 0.4 seconds, three times, which takes about 1.2 seconds, then
            /// switches to ClosedState.
            /// </summary>
            IEnumerator CR_MoveToClosedState()
            {
                for (int i = 0; i < 3; ++i)
                {
                    yield return new WaitForSeconds(0.4f);
                    Gui.StatusText += ".";
                }
                Gui.Cfsm.SetState<ClosedState>();
            }

            protected override void CustomGui()
            { }
        }

        /// <summary>
        /// Base for every panel state: it holds the owning component and supplies Title and
        /// CustomGui to the shared ShowGui.
        /// </summary>
        public abstract class GuiState : State
        {
            protected readonly IdnetGui Gui;
            public    abstract string Title { get; }

            protected abstract void CustomGui();

            protected GuiState(IdnetGui gui) : base(null, null, null)
            {
                Gui = gui;
            }

            /// <summary>
            /// Draws in this order: the frame box with Title, the state's controls gated by
            /// Interactable, then the loading image, the status label and the logo button, so later
            /// items are drawn over earlier ones.
            /// </summary>
            public void ShowGui()
            {
                GUI.depth = 2;
                // Skin and font are reapplied on every call, and assigning GUI.skin.font and
                // cursorColor writes into the Gui.Skin asset.
                GUI.skin = Gui.Skin;
                GUI.skin.font = Gui.Font; 
                GUI.skin.settings.cursorColor = Color.black;

                // The 310 by 280 frame starts 60 left of ScreenMiddle.x, which UpdateScreenCenter
                // places so that the frame is centred.
                GUI.Box(new Rect(Gui.ScreenMiddle.x - 60, Gui.ScreenMiddle.y - 135, 310, 280), Title);

                // States narrow GUI.enabled for a single button and then restore it to
                // Interactable, relying on this starting value.
                GUI.enabled = Gui.Interactable;

                CustomGui();

                GUI.enabled = true; // If this is not true, the company logo is no longer clickable. 

                if (!Gui.Interactable)
                { GUI.DrawTexture(new Rect(Gui.ScreenMiddle.x + 70, Gui.ScreenMiddle.y, 60, 60), Gui.LoadingImage); }

                GUI.Label(new Rect(Gui.ScreenMiddle.x - 42, Gui.ScreenMiddle.y - 104, 270, 50),Gui.StatusText, Gui.responseStyle);

                if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 200, Gui.ScreenMiddle.y + 126, 140, 30), Gui.CompanyLogo, Gui.linkStyle))
                { Application.OpenURL("https://www.id.net"); }
            }

            protected override void Update()
            {
                // The centre is recomputed only while the panel is visible, so each update with
                // the panel showing picks up resolution changes.
                if (Gui.useGUILayout)
                { Gui.UpdateScreenCenter(); }
            }
        }

        #endregion
    }
