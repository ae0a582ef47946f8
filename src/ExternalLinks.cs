/*
 * Opens a fixed external link through Application.OpenURL in each method. The methods are public
 * and take no parameters, so UI buttons can call them. RateGame opens an app-store details page by
 * package id instead of a web page.
 */
using UnityEngine;

public class ExternalLinks : MonoBehaviour {

    public void CyleNixWebsite()
    {
        Application.OpenURL("http://www.publisher.example/games/");
    }

    public void WelvoVioTwitter()
    {
        Application.OpenURL("https://twitter.com/example_games/");
    }

    public void Nortaren()
    {
        Application.OpenURL("http://www.studio.example/");
    }

    public void Meltalor()
    {
        Application.OpenURL("http://www.artist.example/");
    }
    public void Raccoon()
    {
        Application.OpenURL("https://twitter.com/example_artist");
    }

    public void Dalronia()
    {
        Application.OpenURL("https://soundcloud.com/example-musician/sets");
    }

    public void RateGame()
    {
        Application.OpenURL("market://details?id=com.example.marblecollection");
    }
}
