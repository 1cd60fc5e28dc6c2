/*
 * Action data: closed and open icon sprite names plus an open flag.
 */
using UnityEngine;

public class ViewItemsAction : Action
{
	public string spriteIconNameClosed;
	public string spriteIconNameOpen;
	public bool isOpen;
}
