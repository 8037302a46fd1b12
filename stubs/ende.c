/*
 * Stand-in for ende.dll, built as libende.so beside ZaldeNia.exe: savefile and readfile keep the
 * user's record in Record.txt beside the program, one field a line.
 */
#include "beside.h"

static FILE *open_record(const char *mode)
{
    char path[4096];

    return path_beside("Record.txt", path, sizeof path) ? fopen(path, mode) : NULL;
}

int savefile(int keepInfo, const char *hostname, const char *username, const char *password)
{
    FILE *f = open_record("w");
    int ok;

    if (!f)
        return 0;
    ok = fprintf(f, "%d\n", keepInfo == 1) > 0;
    if (keepInfo == 1)
        ok = fprintf(f, "%s\n%s\n%s\n", hostname ? hostname : "", username ? username : "",
                     password ? password : "") > 0 && ok;
    return fclose(f) == 0 && ok;
}

/* fills out with the next line of f, cut to the size of out */
static void read_field(FILE *f, char *out, size_t size)
{
    char line[1024] = "";

    if (!fgets(line, sizeof line, f))
        line[0] = 0;
    line[strcspn(line, "\r\n")] = 0;
    snprintf(out, size, "%s", line);
}

int readfile(char *keepInfo, char *hostname, char *username, char *password)
{
    FILE *f = open_record("r");

    if (!f)
        return 0;
    read_field(f, keepInfo, 8);
    snprintf(keepInfo, 8, "%s", strcmp(keepInfo, "1") == 0 ? "1" : "0");
    read_field(f, hostname, 128);
    read_field(f, username, 128);
    read_field(f, password, 128);
    fclose(f);
    return 1;
}
