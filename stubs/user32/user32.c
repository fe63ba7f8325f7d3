/*
 * Stand-in for Windows' user32.dll, for running DllWallPaper under Mono: only SystemParametersInfo,
 * which CWallPaper calls for the desktop wallpaper. There is no desktop wallpaper to set here:
 * SPI_SETDESKWALLPAPER keeps the path it is given in ~/.user32-stub-wallpaper, and
 * SPI_GETDESKWALLPAPER gives back the one kept. Built by DllWallPaper.csproj as libuser32.so.
 */
#include <stdio.h>
#include <stdlib.h>

#define SPI_SETDESKWALLPAPER 0x0014
#define SPI_GETDESKWALLPAPER 0x0073

int SystemParametersInfo(unsigned int uiAction, unsigned int uiParam, char *pvParam, unsigned int fWinIni)
{
    char Path[4096];
    const char *Home = getenv("HOME");
    FILE *File;

    snprintf(Path, sizeof Path, "%s/.user32-stub-wallpaper", Home != NULL ? Home : ".");
    if (uiAction == SPI_SETDESKWALLPAPER)
    {
        File = fopen(Path, "w");
        if (File == NULL)
            return 0;
        fputs(pvParam, File);
        fclose(File);
        return 1;
    }
    if (uiAction == SPI_GETDESKWALLPAPER)
    {
        pvParam[0] = '\0';
        File = fopen(Path, "r");
        if (File != NULL)
        {
            if (fgets(pvParam, (int)uiParam, File) == NULL)
                pvParam[0] = '\0';
            fclose(File);
        }
        return 1;
    }
    return 0;
}
