/*
 * Unity component that declares three functions imported from the NDKPlugin native library. Its
 * lifecycle and click handlers are all empty, so nothing in it calls those functions.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public class TestScript : MonoBehaviour
{

	[DllImport("NDKPlugin")]
	private static extern int checkTest();

	[DllImport("NDKPlugin")]
	private static extern IntPtr getText();

	[DllImport("NDKPlugin")]
	private static extern IntPtr testString(StringBuilder a, StringBuilder b);

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void ClickLogin()
	{
	}

	public void ClickCancel()
	{
	}

	public void ClickAllCancel()
	{
	}
}
