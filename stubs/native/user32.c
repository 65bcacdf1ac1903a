/* Stand-in for Windows' user32.dll (headless): the one call the game makes, GetKeyState. */

/* No key is down or toggled here, so Caps Lock reads as off. */
short GetKeyState(int nVirtKey)
{
    (void)nVirtKey;
    return 0;
}
