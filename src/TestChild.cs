/*
 * Subclass whose constructors log; the int form sets y and passes it to TestParent's x.
 */
using UnityEngine;

public class TestChild : TestParent {

    public int y = 0;
    public TestChild()
    {
        y = 0;
        Debug.Log( "TestChild" );
    }
	public TestChild( int y ) : base( y )
    {
        this.y = y;
        Debug.Log( "TestChild Y = " + y );
    }
}
