/*
 * Parses an action string of the form name_param_param into a function name and a list of string
 * parameters. The string constructor creates an empty list and then hands its argument to
 * SetAction. Empty or null input and input with no underscore are reported through Debug.LogError.
 */
using System;


using System.Collections.Generic;
using UnityEngine;


public class ActionStory 
{
    public string function;   //funkcija od uniutar klase CommonAction
    public List<string> listParameter;  //parametri

    public ActionStory()
    {
        function = null;
        listParameter = new List<string>();
    }

    public ActionStory(string actionFormat)
    {
        function = null;
        listParameter = new List<string>();

        SetAction(actionFormat);
    }

    public void SetAction(string actionFormat)
    {
        if (actionFormat != null && actionFormat != string.Empty)
        {
            // Splitting on underscores turns "Move_Left_2" into function "Move" with the
            // parameters "Left" and "2".
            string[] splitString = actionFormat.Split('_');

            if (splitString.Length > 0)
            {
                function = splitString[0];

                if (splitString.Length > 1)
                {
                    for (int x = 1; x < splitString.Length; x++)
                    {
                        listParameter.Add(splitString[x]);
                    }
                }
                else
                {
                    // Here the whole string is already stored as the function, and the parameter
                    // list stays empty.
                    Debug.LogError("Action bez parametara: " + actionFormat);
                }
            }
            else
            {
                Debug.LogError("Action invalid format: " + actionFormat);
            }
        }
        else
        {
            Debug.LogError("Action prazana string.");
        }
    }
}
