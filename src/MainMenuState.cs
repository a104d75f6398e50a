/*
 * Lists the main menu states; IDLE comes first, so it is the default value.
 */
using UnityEngine;

enum MainMenuState
{
    IDLE,
    OPTIONS,
    GRAPHICS,
    REPORT,
    CONECTION
}
