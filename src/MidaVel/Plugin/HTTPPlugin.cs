namespace MidaVel.Plugin
{
	// http response delegate definition 
	public delegate void HttpCallback(bool success, long responseCode, string data);

}
