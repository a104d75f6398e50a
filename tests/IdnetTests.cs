/*
 * Runs the game with the ID.NET login box and checks the box's state machine through
 * Idnet.I.Gui.Cfsm.ActiveState, together with the text of the last GUI pass. Registering signs the
 * player in with the email as login and the entered nickname. An error from the box, or the guest
 * button, leaves phpLogin signed in as "Guest".
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class IdnetTests
	{
		static string pass() { return string.Join("\n", GUIRecorder.LastPass); }
		static IdnetGui.GuiState box() { return Idnet.I.Gui.Cfsm.ActiveState; }

		[Fact]
		public void RegisterInTheIdnetBoxSignsIn() { Isolated.Run(typeof(IdnetTests), nameof(registerInTheIdnetBoxSignsIn)); }

		static void registerInTheIdnetBoxSignsIn()
		{
			var play = Play.Start(new Options { Idnet = true },
				"130 type 2 racer@example.com", "130 type 3 abcd", "135 type 3 abcde",
				"140 click Create an Account", "150 type 3 Racer", "150 type 4 secret1", "160 click REGISTER");
			// Up to frame 115 only the sign-in prompt is drawn and the box is closed; by 125 it
			// has opened on the login form.
			play.Until(115);
			Assert.Contains("[f1] \"\\nPlease Login or Play As Guest\"", pass());
			Assert.IsType<IdnetGui.ClosedState>(box());
			play.Until(125);
			Assert.Contains("[box] ID.NET Login", pass());
			Assert.Contains("[b2] LOGIN (disabled)", pass());
			// The LOGIN button stays disabled with a four-character password and is enabled once
			// five characters are typed at 135.
			play.Until(131);
			Assert.Contains("[b2] LOGIN (disabled)", pass());
			play.Until(136);
			Assert.Contains("[b2] LOGIN\n", pass());
			play.Until(141);
			Assert.Contains("[box] Register", pass());
			// formLogin stays empty until registration completes.
			Assert.Equal("", phpLogin.formLogin);
			play.Until(161);
			Assert.IsType<IdnetGui.ClosedState>(box());
			Assert.DoesNotContain("[box]", pass());
			play.Until(300);
			play.Stop();
			Assert.True(phpLogin.logged);
			Assert.False(phpLogin.isGuest);
			Assert.True(Idnet.User.LoggedIn());
			Assert.Equal("racer@example.com", phpLogin.formLogin);
			Assert.Equal("Racer", phpLogin.formNickname);
			Assert.Equal("Racer", PlayerPrefs.GetString("nickname"));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void AnErrorOfTheBoxHandsOverAGuest() { Isolated.Run(typeof(IdnetTests), nameof(anErrorOfTheBoxHandsOverAGuest)); }

		static void anErrorOfTheBoxHandsOverAGuest()
		{
			var play = Play.Start(new Options { Idnet = true });
			play.Until(125);
			Assert.IsType<IdnetGui.LoginState>(box());
			// Closing the box while LoginRegisterException is set is expected to end in a guest
			// sign-in rather than a thrown exception.
			Idnet.I.LoginRegisterException = new System.Exception("network down");
			Idnet.I.CloseLoginRegisterGui();
			play.Until(500);
			play.Stop();
			Assert.True(phpLogin.logged);
			Assert.Equal("Guest", phpLogin.formLogin);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void WrongPasswordKeepsTheBoxOpenAndGuestClosesIt() { Isolated.Run(typeof(IdnetTests), nameof(wrongPasswordKeepsTheBoxOpenAndGuestClosesIt)); }

		static void wrongPasswordKeepsTheBoxOpenAndGuestClosesIt()
		{
			var play = Play.Start(new Options { Idnet = true }, "130 type 3 wrong1", "140 click LOGIN", "150 click Play as Guest");
			// Registering and then logging out before any frame runs leaves an account whose email
			// the login field shows. The wrong password typed at 130 is then the only difference
			// from a valid sign-in.
			Idnet.I.Register("racer@example.com", "secret1", "Racer", null);
			Idnet.I.Logout(null);
			play.Until(141);
			Assert.Contains("[f2] \"racer@example.com\"", pass());
			Assert.IsType<IdnetGui.LoginState>(box());
			Assert.Equal("Invalid email or password.. Please try again.", Idnet.I.Gui.StatusText);
			Assert.Equal(Color.red, Idnet.I.Gui.StatusTextColor);
			Assert.Contains(Idnet.I.Gui.StatusText, pass());
			Assert.False(Idnet.User.LoggedIn());
			Assert.Equal("", phpLogin.formLogin);
			play.Until(151);
			play.Stop();
			Assert.IsType<IdnetGui.ClosedState>(box());
			Assert.DoesNotContain("[box]", pass());
			Assert.True(phpLogin.isGuest);
			Assert.Equal("Guest", phpLogin.formLogin);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
