/*
 * Opens the settings store from settings.json under Application.dataPath at Awake, shows an error
 * on the error panel, hides both panels on GoBack and asks the application to quit on Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{

	public DataHandler data;

	public GameObject passwordPanel;
	public GameObject errorPanel;
	public Text errorText;

	void Awake()
	{
		data = new DataHandler(Application.dataPath + "/settings.json");
	}

	public void GoBack()
	{
		passwordPanel.SetActive(false);
		errorPanel.SetActive(false);
	}

	public void updateError(string error)
	{
		errorText.text = error;
		errorPanel.SetActive(true);
	}

	public void Close()
	{
		Application.Quit();
	}
}
