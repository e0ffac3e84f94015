// Stand-in for the in-app purchase service: it starts, and never reports a purchase.
public class IAPHandler
{
	public void Init()
	{
	}
}
