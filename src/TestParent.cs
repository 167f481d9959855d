/*
 * Base class with one int field x; each constructor sets it and logs.
 */
using UnityEngine;

public class TestParent  
{

    public int x = 0;
    
    public TestParent( )
    {
        x = 0;
        Debug.Log( "TestParnet" );
    }
    public TestParent( int x )
    {
        this.x = x;
        Debug.Log( "TestParnet X = " + x );
    }
}
