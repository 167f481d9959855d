/*
 * Empty class with no fields or methods declared.
 */
using UnityEngine;


public class Language_InApp {

}
