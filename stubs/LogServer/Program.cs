/*
 * Stand-in for the game's log server: listens on the URL given first (http://127.0.0.1:PORT/) and
 * stores the body of each POST as a file under the folder given second, at the request's path.
 */
using System;
using System.IO;
using System.Net;

var listener = new HttpListener();
listener.Prefixes.Add( args[0] );
listener.Start();
Console.WriteLine( "Log server stand-in listening on " + args[0] );
while ( true ) {
	var context = listener.GetContext();
	if ( context.Request.HttpMethod == "POST" ) {
		string file = Path.Combine( args[1], context.Request.Url.AbsolutePath.TrimStart( '/' ) );
		Directory.CreateDirectory( Path.GetDirectoryName( file ) );
		using ( var stream = File.Create( file ) )
			context.Request.InputStream.CopyTo( stream );
		Console.WriteLine( "Stored " + file );
	}
	context.Response.StatusCode = 200;
	context.Response.Close();
}
