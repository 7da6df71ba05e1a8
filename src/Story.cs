/*
 * Plays an opening sequence: the clouds loop their steady animations, and after one second they
 * stop and start moving one by one, while every frame the text pieces are revealed in turn and
 * then faded out together. When the last right cloud's one-time animation completes, nextPlot is
 * set and that cloud is hidden; when the fade ends, the object deactivates itself and sets
 * isFinish.
 */
using System;
using UnityEngine;

public class Story : MonoBehaviour
{
	public GameObject[] rightCloud;
	
	public GameObject[] leftCloud;

	public GameObject[] otherCloud;
	
	public int rightIndex;
	
	public int leftIndex;
	
	public GameObject[] text;
	
	public int textIndex;
	
	/// <summary>
	/// Reveal progress of the current text piece, clamped to 0..1 and passed to the shader as _x;
	/// with speed 0.5 each piece takes two seconds.
	/// </summary>
	public float x;
	
	public float speed;
	
	public bool isFinish;
	
	public bool nextPlot;

	private AnimationControl animationControl;

	private float textAlpha = 1.0f;
	
	// Use this for initialization
	private void Start()
	{
		// The indices are fixed, so rightCloud needs at least four entries and leftCloud at least
		// three.
		this.rightCloud[0].animation.Play("CloudPlane_00_const");
		this.rightCloud[1].animation.Play("CloudPlane_01_const");
		this.rightCloud[2].animation.Play("CloudPlane_03_const");
		this.rightCloud[3].animation.Play("CloudPlane_06_const");
		
		leftCloud[0].animation.Play("CloudPlane_04_const");
		leftCloud[1].animation.Play("CloudPlane_05_const");
		leftCloud[2].animation.Play("CloudPlane_07_const");

        animationControl = rightCloud[rightCloud.Length - 1].AddComponent<AnimationControl>();
        animationControl.AnimationOnceComplete += new EventHandler<AnimationEventArgs>(HandleAnimationOnceComplete);

		Invoke("MoveCloud", 1.0f);
	}
	
	private void OnDestroy()
	{
		CancelInvoke();
	}

    private void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        // Removing a new delegate for the same method detaches the one added in Start, so the
        // handler runs only once.
        animationControl.AnimationOnceComplete -= new EventHandler<AnimationEventArgs>(HandleAnimationOnceComplete);
        nextPlot = true;
        rightCloud[rightCloud.Length - 1].SetActive(false);

    }

	// Update is called once per frame
	private void Update()
    {
		ShowText(Time.deltaTime);
    }

	public void MoveCloud()
	{
		this.rightCloud[0].animation.Stop("CloudPlane_00_const");
		this.rightCloud[1].animation.Stop("CloudPlane_01_const");
		this.rightCloud[2].animation.Stop("CloudPlane_03_const");
		this.rightCloud[3].animation.Stop("CloudPlane_06_const");
		
		leftCloud[0].animation.Stop("CloudPlane_04_const");
		leftCloud[1].animation.Stop("CloudPlane_05_const");
		leftCloud[2].animation.Stop("CloudPlane_07_const");
	
		RightCloudMove();
		LeftCloudMove();
	}
	
	public void RightCloudMove()
	{
		// With four right clouds, they start at 1.0, 1.4, 1.8 and 2.2 seconds, and the last goes
		// through animationControl so that its completion is reported.
		if (this.rightIndex == this.rightCloud.Length - 1)
		{
			animationControl.PlayAnimation("CloudPlane_06");
		}
		else
		{
			rightCloud[this.rightIndex].animation.Play();
		}
		
		this.rightIndex++;
		if (this.rightCloud.Length > this.rightIndex)
		{
			Invoke("RightCloudMove", 0.4f);
		}
	}
	
	public void LeftCloudMove()
	{
		leftCloud[this.leftIndex].animation.Play();
		
		this.leftIndex++;
		if (this.leftCloud.Length > this.leftIndex)
		{
			Invoke("LeftCloudMove", 0.4f);
		} 
		else
		{
			for (int i = 0; i < otherCloud.Length; i++)
			{
				otherCloud[i].animation.Play();
			}
		}
	}
	
	public void ShowText(float time)
	{
		if (text.Length <= this.textIndex)
		{
			// Fade phase: alpha starts at 1 and drops 0.9 per second, so it falls below zero after
			// about 1.1 seconds.
			textAlpha -= 0.9f * time;
			
			for (int i = 0; i < this.text.Length; i++)
			{
				this.text[i].renderer.material.SetFloat("_Alpha", textAlpha);
			}
			
			if (textAlpha < 0.0f)
			{
				gameObject.SetActive(false);
				isFinish = true;
			}
			
			return;
		}		
		
		this.x += this.speed * Time.deltaTime;
		if (this.x >= 1)
		{
			this.x = 1;
		}

		this.text[this.textIndex].renderer.material.SetFloat("_x", this.x);
		if (x >= 1 && text.Length > textIndex)
		{
			textIndex++;
			x = 0;
			
			// After the last piece is fully shown, each material is replaced by one using the fade
			// shader, keeping its texture, so that _Alpha can be driven.
			if (text.Length <= textIndex)
			{
				for (int i = 0; i < this.text.Length; i++)
				{
					Texture texture = this.text[i].renderer.material.mainTexture;
					
					this.text[i].renderer.material = new Material(Shader.Find("Mile/Transparent Change"));
	    			this.text[i].renderer.material.mainTexture = texture;
				}
			}
		}
	}
}
