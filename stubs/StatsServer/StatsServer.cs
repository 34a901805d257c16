// Stand-in for the game's stats server: the handler for the stats URL's host, registered with WWW
// by the host program. It takes the posted field q, decodes the base64 and prints the size of the
// encrypted block it got. Nothing decrypts it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StatsServer
{
    public static string Receive(string url, Dictionary<string, string> fields)
    {
        byte[] block = Convert.FromBase64String(fields["q"]);
        Debug.Log("stats server: got an encrypted block of " + block.Length + " bytes");
        return "ok";
    }
}
