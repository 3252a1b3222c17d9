/*
 * A PageDisplayOption subtype for the home page. Neither of its two constructors sets anything.
 */
using UnityEngine;

public class HomePageDisplayOption : PageDisplayOption
{
    public HomePageDisplayOption()
    {
    }

    public HomePageDisplayOption(AppData appData)
    {
    }
}
