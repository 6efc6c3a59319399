/*
 * Popup that asks the player to type a random four-digit code. Setting pauses the game, builds the
 * code and puts the digits 1–9 on nine buttons in shuffled order. Each ClickNumberButton appends
 * one digit, and the fourth tap compares the entry with the code. A wrong entry shows a toast and
 * clears the input. A correct one unblocks popups, resumes time, runs mCallbackDelegate and pays
 * gold equal to the code.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

using HDTextLanguage;
using DormeBex;

public class UnMacroPopup : PopupBase {

	public CallbackDelegate mCallbackDelegate = null;

	public HDLabel QuestionLabel;
	public HDLabel AnswerTextLabel;
	public HDLabel[] NumberButtonLabels;

	private StringBuilder sb;

	private int Answer;
	private int UserAnswer;

	private List<int> RandomList;
	
	/// <summary>
	/// Power of ten that counts taps: 1 before any input and 10000 after four digits.
	/// </summary>
	private int touchOrder = 1;


    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        RandomList = new List<int>();

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup()
    {

    }
    
    protected override void EnablePopup()
    {

    }
    
    protected override void DisablePopup()
    {

    }
    
    protected override void UpdatePopup()
    {

    }
        
    protected override void LateUpdatePopup()
    {

    }

	
	/// <summary>
	/// Puts the entry back to its starting state. {0:d4} zero-pads, so the label reads 0000.
	/// </summary>
	private void UserInputReset()
	{
		UserAnswer = 0;
		
		touchOrder = 1;
		
		AnswerTextLabel.ForceText(string.Format("{0:d4}", UserAnswer));
	}

	/// <summary>
	/// Returns the generated code. Random.Range(int, int) excludes its upper bound, so every digit
	/// is 1–8 and the code lies between 1111 and 8888. For example, drawing 3, 5, 1, 8 in that
	/// order gives 3+50+100+8000 = 8153.
	/// </summary>
	public int Setting()
	{
		Time.timeScale = 0f;

		// 렌덤 문제..

		UserAnswer = 0;
		touchOrder = 1;

		Answer = 0;

		int placeValue = 1;

		for (int i = 1; i <= 4; ++i) {
		
			Answer += UnityEngine.Random.Range(1, 9) * placeValue;
			
			placeValue *= 10;
		}

		QuestionLabel.ForceText(string.Format("{0:d4}", Answer));
		AnswerTextLabel.ForceText(string.Format("{0:d4}", UserAnswer));


		

		RandomList.Clear();


		for (int i = 0; i < 9; ++i)
		{
			RandomList.Add(i + 1);
		}

		// Draws without replacement: each pass takes one of the remaining values and removes it,
		// so the nine labels get 1–9 exactly once each. NumberButtonLabels needs at least nine
		// entries.
		for (int i = 0; i < 9; i++)
		{
			int random = UnityEngine.Random.Range(0, RandomList.Count);
			
            NumberButtonLabels[i].ForceText( RandomList[random].ToString() );
			
			RandomList.Remove(RandomList[random]);
		}


		// PopupManager stays blocked until the correct code is entered in ClickNumberButton.
		DormeBex.PopupManager.instance.mBlockFlag = true;

		return Answer;
	}

	//-------------------------------------
	// 팝업 닫는 델리게이트 메소드
	//-------------------------------------
	private void DeleteMethod()
	{
		ClosePopup();
	}

    public void ClickNumberButton(HDLabel label)
    {
        // Shifts the entry one place left and adds the tapped label's digit, so 81 followed by a
        // tap on 5 gives 815. The label text must parse as an int.
        UserAnswer *= 10;
        UserAnswer += int.Parse(label.text);

        AnswerTextLabel.ForceText(string.Format("{0:d4}", UserAnswer));

        touchOrder *= 10;

        // Four taps take touchOrder through 1, 10, 100, 1000 and 10000, so the check runs only on
        // the fourth digit.
        if (touchOrder == 10000)
        {
            if (UserAnswer != Answer)
            {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("UnMacroPopup_WrongAnswer"), false);

                UserInputReset();

            }
            else
            {
                // Undoes the block and the pause set in Setting before the callback runs.
                PopupManager.instance.mBlockFlag = false;

                Time.timeScale = 1f;

                if (mCallbackDelegate != null)
                    mCallbackDelegate();

                DataManager.instance.addGold(Answer);
               
            }
        }

    }


	public delegate void CallbackDelegate();

}
