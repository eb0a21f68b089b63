/*
 * Stand-in for the native suite test manager (SuiteTestManager.dll) that EvdaTra
 * (MITAVIKIntegration.cs) P/Invokes. It is not the real test server and drives no
 * instruments: it keeps the reference assemblies, applications, environment variables,
 * tests and parameters it is given, hands out test ids, and "runs" a test by reporting it
 * through the registered callback (type 1 debug, 2 log, 3 error, 4 TPL, 5 HTML).
 * Result rule: a test passes (1) when every parameter that carries a numeric lower and/or
 * upper limit has a numeric value inside them; parameters without limits do not count.
 * An unknown test id or application fails (0).
 * Only the functions MITAVIKIntegration calls are exported. cdecl, ANSI strings.
 * Build: ./build.sh (gcc) -> libSuiteTestManager.so, which Mono loads for
 * DllImport("SuiteTestManager.dll") when it sits next to the program or on LD_LIBRARY_PATH.
 */
#define _GNU_SOURCE
#include <locale.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STM_NAME_LEN 512

/* Same layout as MITAVIKIntegration.stm_assembly_info. */
typedef struct {
    int index;
    char name[STM_NAME_LEN];
    char fileAndPath[STM_NAME_LEN];
} stm_assembly_info;

typedef void (*evt_handler)(void *context, int type, const char *msg);

enum { EVT_DEBUG = 1, EVT_LOG = 2, EVT_ERROR = 3, EVT_TPL = 4, EVT_HTML = 5 };

typedef struct { char *name, *value, *upper, *lower, *mode; } stm_param;

typedef struct {
    int id;
    char *test_name, *real_name;
    stm_param *params;
    int nparams;
} stm_test;

typedef struct { char *key, *value; } stm_env;

typedef struct {
    stm_assembly_info info;
    void *context;
    evt_handler handler;
    char *log_filename;
    stm_env *env;
    int nenv;
    stm_test *tests;
    int ntests;
    int next_test_id;
} stm_app;

typedef struct { char name[STM_NAME_LEN], path[STM_NAME_LEN]; } stm_reference;

typedef struct {
    pthread_mutex_t lock;
    stm_reference *refs;
    int nrefs;
    stm_app **apps;
    int napps;
    int next_app_index;
} stm_manager;

/* Messages collected under the lock and sent after it is released, so a callback that
 * calls back into this library (or waits on a thread that does) cannot deadlock. */
typedef struct { int type; char *text; } stm_msg;
typedef struct { stm_msg *items; int count; } stm_msgs;

static char *dup_str(const char *s) { return strdup(s ? s : ""); }

static void *grow(void *array, int count, size_t size)
{
    void *p = realloc(array, (size_t)(count + 1) * size);
    if (!p) abort();
    return p;
}

static void add_msg(stm_msgs *m, int type, const char *fmt, ...)
    __attribute__((format(printf, 3, 4)));
static void add_msg(stm_msgs *m, int type, const char *fmt, ...)
{
    va_list ap;
    char *text = NULL;
    va_start(ap, fmt);
    if (vasprintf(&text, fmt, ap) < 0) abort();
    va_end(ap);
    m->items = grow(m->items, m->count, sizeof(stm_msg));
    m->items[m->count].type = type;
    m->items[m->count].text = text;
    m->count++;
}

static void send_msgs(stm_msgs *m, evt_handler handler, void *context)
{
    for (int i = 0; i < m->count; i++) {
        if (handler) handler(context, m->items[i].type, m->items[i].text);
        free(m->items[i].text);
    }
    free(m->items);
}

/* Whole string must be a number; '.' is the decimal point whatever the process locale. */
static int parse_number(const char *s, double *out)
{
    static locale_t c_locale;
    char *end;
    if (!s) return 0;
    while (*s == ' ' || *s == '\t') s++;
    if (!*s) return 0;
    if (!c_locale) c_locale = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    *out = strtod_l(s, &end, c_locale);
    while (*end == ' ' || *end == '\t') end++;
    return end != s && *end == '\0';
}

static stm_app *find_app(stm_manager *m, const stm_assembly_info *info)
{
    if (!m || !info) return NULL;
    for (int i = 0; i < m->napps; i++)
        if (m->apps[i]->info.index == info->index) return m->apps[i];
    return NULL;
}

static stm_test *find_test(stm_app *app, int id)
{
    for (int i = 0; i < app->ntests; i++)
        if (app->tests[i].id == id) return &app->tests[i];
    return NULL;
}

static void clear_tests(stm_app *app)
{
    for (int i = 0; i < app->ntests; i++) {
        stm_test *t = &app->tests[i];
        for (int j = 0; j < t->nparams; j++) {
            stm_param *p = &t->params[j];
            free(p->name); free(p->value); free(p->upper); free(p->lower); free(p->mode);
        }
        free(t->params); free(t->test_name); free(t->real_name);
    }
    free(app->tests);
    app->tests = NULL;
    app->ntests = 0;
}

static void free_app(stm_app *app)
{
    clear_tests(app);
    for (int i = 0; i < app->nenv; i++) { free(app->env[i].key); free(app->env[i].value); }
    free(app->env);
    free(app->log_filename);
    free(app);
}

static const char *get_env(stm_app *app, const char *key)
{
    for (int i = 0; i < app->nenv; i++)
        if (strcmp(app->env[i].key, key) == 0) return app->env[i].value;
    return NULL;
}

void *stm_create_suite_manager_interface(void)
{
    stm_manager *m = calloc(1, sizeof(stm_manager));
    if (!m) return NULL;
    pthread_mutex_init(&m->lock, NULL);
    m->next_app_index = 1; /* 0 is the index of an application never created */
    return m;
}

void stm_clear_assembly_tbl(void *iface)
{
    stm_manager *m = iface;
    if (!m) return;
    pthread_mutex_lock(&m->lock);
    for (int i = 0; i < m->napps; i++) free_app(m->apps[i]);
    free(m->apps);
    m->apps = NULL;
    m->napps = 0;
    free(m->refs);
    m->refs = NULL;
    m->nrefs = 0;
    pthread_mutex_unlock(&m->lock);
}

void stm_release_suite_manager_interface(void **iface)
{
    if (!iface || !*iface) return;
    stm_manager *m = *iface;
    stm_clear_assembly_tbl(m);
    pthread_mutex_destroy(&m->lock);
    free(m);
    *iface = NULL;
}

/* Registers (or re-points) the assembly file behind an application name. 0 on failure. */
int stm_add_reference_assembly(void *iface, const char *name, const char *fileAndPath)
{
    stm_manager *m = iface;
    if (!m || !name || !*name || !fileAndPath || strlen(name) >= STM_NAME_LEN
        || strlen(fileAndPath) >= STM_NAME_LEN)
        return 0;
    pthread_mutex_lock(&m->lock);
    int i;
    for (i = 0; i < m->nrefs && strcmp(m->refs[i].name, name) != 0; i++) {}
    if (i == m->nrefs) {
        m->refs = grow(m->refs, m->nrefs, sizeof(stm_reference));
        m->nrefs++;
        strcpy(m->refs[i].name, name);
    }
    strcpy(m->refs[i].path, fileAndPath);
    pthread_mutex_unlock(&m->lock);
    return 1;
}

/* Creates a new application instance of a referenced assembly and fills info. Each call
 * gives a new index, so each DUT keeps its own tests and environment. */
int stm_create_application(void *iface, const char *name, stm_assembly_info *info)
{
    stm_manager *m = iface;
    int ok = 0;
    if (!m || !name || !info) return 0;
    pthread_mutex_lock(&m->lock);
    for (int i = 0; i < m->nrefs; i++) {
        if (strcmp(m->refs[i].name, name) != 0) continue;
        stm_app *app = calloc(1, sizeof(stm_app));
        if (!app) break;
        app->info.index = m->next_app_index++;
        strcpy(app->info.name, m->refs[i].name);
        strcpy(app->info.fileAndPath, m->refs[i].path);
        app->next_test_id = 1;
        m->apps = grow(m->apps, m->napps, sizeof(stm_app *));
        m->apps[m->napps++] = app;
        *info = app->info;
        ok = 1;
        break;
    }
    pthread_mutex_unlock(&m->lock);
    return ok;
}

void stm_register_system_event_handler(void *iface, stm_assembly_info *info, void *context,
                                       evt_handler functionCallback)
{
    stm_manager *m = iface;
    if (!m) return;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    if (app) {
        app->context = context;
        app->handler = functionCallback;
    }
    pthread_mutex_unlock(&m->lock);
}

void stm_set_environment_var(void *iface, stm_assembly_info *info, const char *key, const char *value)
{
    stm_manager *m = iface;
    if (!m || !key) return;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    if (app) {
        int i;
        for (i = 0; i < app->nenv && strcmp(app->env[i].key, key) != 0; i++) {}
        if (i == app->nenv) {
            app->env = grow(app->env, app->nenv, sizeof(stm_env));
            app->env[i].key = dup_str(key);
            app->nenv++;
        } else {
            free(app->env[i].value);
        }
        app->env[i].value = dup_str(value);
    }
    pthread_mutex_unlock(&m->lock);
}

void stm_set_log_filename(void *iface, stm_assembly_info *info, const char *name)
{
    stm_manager *m = iface;
    if (!m) return;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    if (app) {
        free(app->log_filename);
        app->log_filename = dup_str(name);
    }
    pthread_mutex_unlock(&m->lock);
}

/* Adds a test to the application's test database; returns its id (1, 2, ...) or 0. */
int stm_add_test(void *iface, stm_assembly_info *info, const char *testName, const char *realName)
{
    stm_manager *m = iface;
    int id = 0;
    if (!m) return 0;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    if (app) {
        app->tests = grow(app->tests, app->ntests, sizeof(stm_test));
        stm_test *t = &app->tests[app->ntests++];
        memset(t, 0, sizeof(*t));
        t->id = id = app->next_test_id++;
        t->test_name = dup_str(testName);
        t->real_name = dup_str(realName);
    }
    pthread_mutex_unlock(&m->lock);
    return id;
}

void stm_add_parameter(void *iface, stm_assembly_info *info, int testId, const char *parameterName,
                       const char *parameterValue, const char *upperlimit, const char *lowerlimit,
                       const char *paramMode)
{
    stm_manager *m = iface;
    if (!m) return;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    stm_test *t = app ? find_test(app, testId) : NULL;
    if (t) {
        t->params = grow(t->params, t->nparams, sizeof(stm_param));
        stm_param *p = &t->params[t->nparams++];
        p->name = dup_str(parameterName);
        p->value = dup_str(parameterValue);
        p->upper = dup_str(upperlimit);
        p->lower = dup_str(lowerlimit);
        p->mode = dup_str(paramMode);
    }
    pthread_mutex_unlock(&m->lock);
}

/* Runs one test: reports it through the callback and returns 1 (pass) or 0 (fail). */
int stm_execute_test_id(void *iface, stm_assembly_info *info, int testId)
{
    stm_manager *m = iface;
    stm_msgs msgs = { NULL, 0 };
    evt_handler handler = NULL;
    void *context = NULL;
    int passed = 0;
    if (!m) return 0;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    stm_test *t = app ? find_test(app, testId) : NULL;
    if (app) {
        handler = app->handler;
        context = app->context;
    }
    if (app && !t) {
        add_msg(&msgs, EVT_ERROR, "%s: no test with id %d", app->info.name, testId);
    } else if (t) {
        const char *dut = get_env(app, "DUT_INDEX");
        passed = 1;
        add_msg(&msgs, EVT_LOG, "%s: start test %d \"%s\" (%s)%s%s%s%s", app->info.name, t->id,
                t->test_name, t->real_name, dut ? ", DUT_INDEX " : "", dut ? dut : "",
                app->log_filename ? ", log " : "", app->log_filename ? app->log_filename : "");
        for (int i = 0; i < t->nparams; i++) {
            stm_param *p = &t->params[i];
            double value, lower, upper;
            int has_lower = parse_number(p->lower, &lower);
            int has_upper = parse_number(p->upper, &upper);
            add_msg(&msgs, EVT_DEBUG, "  %s = %s [%s, %s] %s", p->name, p->value, p->lower, p->upper,
                    p->mode);
            if (!has_lower && !has_upper) continue;
            int numeric = parse_number(p->value, &value);
            if (!numeric || (has_lower && value < lower) || (has_upper && value > upper)) {
                passed = 0;
                add_msg(&msgs, EVT_ERROR, "%s: %s = %s is outside [%s, %s]", t->test_name, p->name,
                        p->value, p->lower, p->upper);
            }
        }
        const char *result = passed ? "PASSED" : "FAILED";
        add_msg(&msgs, EVT_TPL, "%d\t%s\t%s", t->id, t->test_name, result);
        add_msg(&msgs, EVT_HTML, "<tr><td>%s</td><td>%s</td></tr>", t->test_name, result);
        add_msg(&msgs, EVT_LOG, "%s: test %d \"%s\" %s", app->info.name, t->id, t->test_name, result);
    }
    pthread_mutex_unlock(&m->lock);
    send_msgs(&msgs, handler, context);
    return passed;
}

void stm_clear_test_db(void *iface, stm_assembly_info *info)
{
    stm_manager *m = iface;
    if (!m) return;
    pthread_mutex_lock(&m->lock);
    stm_app *app = find_app(m, info);
    if (app) clear_tests(app);
    pthread_mutex_unlock(&m->lock);
}
