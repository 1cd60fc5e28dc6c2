/*
 * A subclass of IndependentTime that inherits its unscaled Animator updating and adds a Play
 * method that takes an animation name.
 */
using UnityEngine;

public class IndependentTimeAnimation : IndependentTime 
{    

    public void Play(string animation)
    {   
    }
	
}
