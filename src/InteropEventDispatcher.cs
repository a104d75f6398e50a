/*
 * Routes requests and notifications through one shared object. Each dispatch method checks whether
 * its event has any subscribers; if it does, it invokes them, and if not, it only writes a line to
 * the Unity log. The two query methods, for money and for settings, return a subscriber's answer,
 * or -1 or null when nobody listens. getInstance creates the object on first use. reset swaps in a
 * fresh object, so listeners on the previous instance no longer receive anything and must
 * subscribe again.
 */
using UnityEngine;

/** Singleton for passing events both ways between js part and unity part
 * To start using it use getInstance() method and register your listeners.
 * NOTE: Because there is no way to check, if listener already exists, user is responsible for unregistering his listeners when he doesnt need them anymore
 */
public class InteropEventDispatcher
{
    /// <summary>
    /// The constructor is private and stores itself into the static field. Every construction
    /// therefore becomes the singleton, which is how both getInstance and reset install a new
    /// instance.
    /// </summary>
    private InteropEventDispatcher()
    {
        instance = this;
    }

    /// <summary>
    /// Value-returning events: with several subscribers, a multicast Invoke returns only the last
    /// subscriber's result, and the others are discarded.
    /// </summary>
    public delegate int GetMoneyRequestedDelegate();
    public event GetMoneyRequestedDelegate GetMoneyRequestedEvent;

    public delegate SettingsRep GetSettingsDelegate();
    public event GetSettingsDelegate GetSettingsEvent;


    ////////////////// CALLABLE METHODS /////////////////////////
    public delegate void NameInputDoneDelegate(string name, string nick);
    public event NameInputDoneDelegate NameInputDoneEvent;
    
    public delegate void ProcEventDelegate(ProcEventType type, float value);
    public event ProcEventDelegate ProcEvent;
    /// <summary>
    /// dispatchProcEvent enforces a range of 0 to 100 for every kind except SPEED_NUMBER, which
    /// only has to be non-negative.
    /// </summary>
    public enum ProcEventType
    {
        POSITION,
        AMMO,
        HEALTH,
        SPEED_NUMBER,
        SPEED_PROC_OF_MAX
    };
    
    public delegate void ResolutionChangedDelegate(Resolution resolution, bool initial, bool needsConfirmation );
    public event ResolutionChangedDelegate ResolutionChangedEvent;

    public delegate void SettingsChangedByUserDelegate(SettingsRep settings);
    public event SettingsChangedByUserDelegate SettingsChangedByUserEvent;

    public delegate void UpgradeLevelGetterDelegate(int[] levels, int[] prices);
    public event UpgradeLevelGetterDelegate UpgradeLevelChangeEvent;
    
    public delegate void SimpleDelegate();
    public event SimpleDelegate ShowNameInputEvent;
    public event SimpleDelegate GoBackToGarageEvent;
    public event SimpleDelegate NewGameClickEvent;
    public event SimpleDelegate UpgradelevelRequestedEvent;

    public delegate void SingleIntDelegate(int value);
    public event SingleIntDelegate CarSelectionChangedEvent;
    public event SingleIntDelegate SaveToSlotEvent;
    public event SingleIntDelegate LoadGameEvent;

    public delegate void SingleBoolDelegate(bool value);
    public event SingleBoolDelegate InvalidResolutionEvent;
    public event SingleBoolDelegate GamePauseRequestedEvent;
    
    /// <summary>
    /// returns money, or -1 if there is no listener
    /// </summary>
    public int dispatchGetMoneyRequestedEvent()
    {
        // -1 is a sentinel for "no listener", so callers must not treat it as a real amount.
        if(GetMoneyRequestedEvent != null)
        {
            return GetMoneyRequestedEvent.Invoke();
        } else
        {
            Debug.Log("GetMoneyRequestedEvent has no listeners yet, nothing will happen");
            return -1;
        }
    }

    /// <summary>
    /// Event for car change from Unity -> forward is +1, backwards is -1
    /// </summary>
    /// <param name="direction"></param>
    public void dispatchCarSelectionChangedEvent(int direction)
    {
        // Validation runs before the listener check, so 0 or 2 throws even when nobody is
        // subscribed.
        if(direction != 1 && direction != -1)
        {
            throw new System.ArgumentException("Direction can either be forward(1) or backwards(-1) any other values are invalid!");
        }
        if (CarSelectionChangedEvent != null)
        {
            CarSelectionChangedEvent.Invoke(direction);
        }
        else
        {
            Debug.Log("CarSelectionChangedEvent has no listeners yet, nothing will happen");
        }
    }

    /// <summary>
    /// The arrays are passed as references, so any listener that modifies them changes the caller's
    /// arrays too.
    /// </summary>
    public void dispatchUpgradeLevelChangeEvent(int[] levels, int[] prices)
    {
        if (UpgradeLevelChangeEvent != null)
        {
            UpgradeLevelChangeEvent.Invoke(levels, prices);
        }
        else
        {
            Debug.Log("UpgradeLevelChangeEvent has no listeners yet, nothing will happen");
        }
    }


    public void dispatchSaveToSlotEvent(int index)
    {
        if (SaveToSlotEvent != null)
        {
            SaveToSlotEvent.Invoke(index);
        }
        else
        {
            Debug.Log("SaveToSlotEvent has no listener yet, nothing will happen");
        }
    }


    public void dispatchGoBackToGarageEvent()
    {
        if (GoBackToGarageEvent != null)
        {
            GoBackToGarageEvent.Invoke();
        }
        else
        {
            Debug.Log("GoBackToGarageEvent has no listener yet, nothing will happen");
        }
    }
    
    public void dispatchGamePauseRequestedEvent(bool pause)
    {
        if (GamePauseRequestedEvent != null)
        {
            GamePauseRequestedEvent.Invoke(pause);
        }
        else
        {
            Debug.Log("GamePauseRequestedEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchProcEvent(ProcEventType type, float value)
    {
        // Upper bound first. For example, (HEALTH, 120) throws here, while (SPEED_NUMBER, 250)
        // passes on to the next check.
        if(type != ProcEventType.SPEED_NUMBER && value > 100)
        {
            throw new System.ArgumentException("Invalid value, only event type SPEED_NUMBER can have larger value than 100");
        }
        // Negative values are rejected for every type, including SPEED_NUMBER. So (SPEED_NUMBER,
        // -1) throws here.
        if (value < 0)
        {
            throw new System.ArgumentException("Invalid value, value must be >=0");
        }
        if (ProcEvent != null)
        {
            ProcEvent.Invoke(type, value);
        } else
        {
            Debug.Log("ProcEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchSettingsChangedByUserEvent(SettingsRep settings)
    {
        if(SettingsChangedByUserEvent != null)
        {
            SettingsChangedByUserEvent.Invoke(settings);
        } else
        {
            Debug.Log("SettingsChangedByUserEvent has no listener yet, nothing will happen");
        }
    }

    /// <summary>
    /// Event for resolution change, bool initial determines if the change is the first change sent after loading of the game, the one that's done by system
    /// needsConfirmation determines if the choice of resolution is not yet confirmed by user.
    /// </summary>
    public void dispatchResolutionChangedEvent(Resolution resolution, bool initial, bool needsConfirm)
    {
        if (ResolutionChangedEvent != null)
        {
            // Both flags are forwarded unchanged; their meaning is decided entirely by the
            // subscribers.
            ResolutionChangedEvent.Invoke(resolution, initial, needsConfirm);
        }
        else
        {
            Debug.Log("ResolutionChangedEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchInvalidResolutionEvent(bool resetToMinimum)
    {
        if (InvalidResolutionEvent != null)
        {
            // The flag is passed straight through; this class does not act on it.
            InvalidResolutionEvent.Invoke(resetToMinimum);
        }
        else
        {
            Debug.Log("InvalidResolutionEvent has no listener yet, nothing will happen");
        }
    }


    public void dispatchShowNameInputEvent()
    {
        if (ShowNameInputEvent != null)
        {
            ShowNameInputEvent.Invoke();
        }
        else
        {
            Debug.Log("ShowNameInputEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchNameInputDoneEvent(string name, string nick)
    {
        // Does not raise NameInputDoneEvent. It hands the pair directly to phpLogin.assignLogin,
        // so subscribers to that event are not notified from here.
        phpLogin.assignLogin(name, nick);
    }

    public SettingsRep getSettings()
    {
        if (GetSettingsEvent != null)
        {
            // With no subscriber this returns null, so callers must check the result before using
            // it.
            return GetSettingsEvent.Invoke();
        }
        else
        {
            Debug.Log("GetSettingsEvent has no listener yet, nothing will happen");
            return null;
        }
    }

    // END OF CALLABLE METHODS
    /////////////////////////////////////////////////////////////

    public static InteropEventDispatcher getInstance()
    {
        // The new instance is not assigned here; the constructor itself sets the static field, and
        // that is why the bare new is enough.
        if(instance == null)
        {
            new InteropEventDispatcher();
        }
        return instance;
    }

    /// <summary>
    /// resets singletone - because of the carfield we need it everytime we reload the scene
    /// </summary>
    public static void reset()
    {
        // Replacing the instance discards every subscription held by the old one. Listeners
        // therefore have to register again after each scene reload.
        new InteropEventDispatcher();
    }

    /// <summary>
    /// Stays null until the first getInstance or reset call.
    /// </summary>
    private static InteropEventDispatcher instance;
}
