/* Stand-in for the YiJie channel SDK's native side (libgangaOnlineUnityHelper): signs in this machine's user; billing always answers unpaid */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <pwd.h>

/* the context every call gets is the player's current activity: through it the SDK sends UnitySendMessage */
typedef struct { void (*send)(const char *gameObject, const char *method, const char *message); } activity;

static char loginObject[128], loginListener[128];

static void answer(void *context, const char *gameObject, const char *listener, const char *json)
{
    if (context && gameObject && listener && *gameObject)
        ((activity *)context)->send(gameObject, listener, json);
}

void setLoginListener(void *context, const char *gameObject, const char *listener)
{
    snprintf(loginObject, sizeof loginObject, "%s", gameObject ? gameObject : "");
    snprintf(loginListener, sizeof loginListener, "%s", listener ? listener : "");
}

void login(void *context, const char *customParams)
{
    char host[64] = "", user[64], token[33] = "", json[512];
    unsigned char r[16] = {0};
    struct passwd *pw = getpwuid(getuid());
    FILE *f = fopen("/dev/urandom", "rb");
    if (f)
    {
        fread(r, 1, sizeof r, f);
        fclose(f);
    }
    for (int i = 0; i < 16; i++)
        sprintf(token + 2 * i, "%02x", r[i]);
    gethostname(host, sizeof host - 1);
    snprintf(user, sizeof user, "%s", pw ? pw->pw_name : "");
    snprintf(json, sizeof json, "{\"result\":\"%s\",\"customParams\":\"%s\",\"userinfo\":{\"id\":\"%u\",\"channelid\":\"local\","
        "\"channeluserid\":\"%s@%s\",\"username\":\"%s\",\"token\":\"%s\",\"productcode\":\"\"}}",
        *user ? "1" : "2", customParams ? customParams : "", (unsigned)getuid(), user, host, user, token);
    answer(context, loginObject, loginListener, json);
}

void exit(void *context, const char *gameObject, const char *listener)
{
    answer(context, gameObject, listener, "{\"result\":\"1\"}");
}

static void unpaid(void *context, const char *gameObject, const char *listener)
{
    answer(context, gameObject, listener, "{\"result\":\"1\",\"data\":\"no billing service\"}");
}

void pay(void *context, const char *gameObject, int unitPrice, const char *unitName, int count, const char *callBackInfo, const char *callBackUrl, const char *listener)
{
    unpaid(context, gameObject, listener);
}

void charge(void *context, const char *gameObject, const char *itemName, int unitPrice, int count, const char *callBackInfo, const char *callBackUrl, const char *listener)
{
    unpaid(context, gameObject, listener);
}

void payExtend(void *context, const char *gameObject, int unitPrice, const char *unitName, const char *itemCode, const char *remain, int count, const char *callBackInfo, const char *callBackUrl, const char *listener)
{
    unpaid(context, gameObject, listener);
}

void onCreate_listener(void *context, const char *gameObject, const char *listener) {}
void logout(void *context, const char *customParams) {}
void setRoleData(void *context, const char *roleId, const char *roleName, const char *roleLevel, const char *zoneId, const char *zoneName) {}
void setData(void *context, const char *key, const char *value) {}
void extend(void *context, const char *data, const char *gameObject, const char *listener) {}
int isMusicEnabled(void *context) { return 1; }
