/*
 * Action whose StreamWriter Write and StreamReader Read overloads do nothing; Read returns this
 * instance.
 */
using System.IO;
using UnityEngine;


public class GameUpdatedV0 : ActionV0
{
    public void Write(StreamWriter writer)
    {
	}		
		
		
	public GameUpdatedV0 Read(StreamReader reader)
	{
		return this;
    }
   
}
