/*
 * Asks for a name and a nickname, rejects blanks, then passes both to InteropEventDispatcher and
 * returns to the main panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameInputPanel : MenuPanelBase 
{
	public MainMenuControler mainRef;
	
	public InputField nameField,nickField;
	
	public Button okButton;
	public Text errorText;
	
	
	public void Update()
	{
		// Escape quits the application while this panel is active.
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		
	}
	public void Start()
	{
		okButton.onClick.AddListener(()=>doOkClick());
	}
	public void OnEnable()
	{
		errorText.enabled = false;
	}
	void doOkClick()
	{
		
		// The blank check uses trimmed text, but the untrimmed text is what gets dispatched.
		if(nameField.text.Trim() == string.Empty || nickField.text.Trim() == string.Empty)
		{
			errorText.enabled = true;
			return;
		}
		InteropEventDispatcher.getInstance().dispatchNameInputDoneEvent(nameField.text,nickField.text);
		mainRef.setCPanel(mainRef.mainPanel);
	}
	
	
}
