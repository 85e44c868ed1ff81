/* Stand-in for the broker's native trading library apiKGIAP.dll and the broker service behind it,
 * built as a Linux shared object under that file name. It answers the JSON requests that
 * XQTradeApiMgr sends ({"Action":"...","Param":{...}}) from the customers, accounts and products
 * in broker.txt beside it and from the orders and fills it keeps in memory for the session.
 * Replies are BSTRs in Mono's layout; every JSON value in them is a string.
 * EventIDs sent through the callback as {"EventID":"n","Data":{...}}:
 *   1 order accepted, 2 order changed, 3 order cancelled, 4 fill (one event for each side). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <cjson/cJSON.h>

#define MAX_ROWS 1024

typedef struct { char uid[32], pwd[64], name[64]; int permit; } Customer;
typedef struct { char id[128], uid[32], type[8]; } Account;
typedef struct { char type[8], ids[512]; } Product;
typedef struct { char oid[16], no[16], acct[128], market[8], product[32]; int bs, qty, matched, cancelled, pre_order; double price; } Order;

typedef char *(*Callback)(uint16_t *bstr);

static Callback callback;
static Customer customers[MAX_ROWS];
static Account accounts[MAX_ROWS];
static Product products[MAX_ROWS];
static Order orders[MAX_ROWS];
static Order fills[MAX_ROWS];   /* a fill keeps its order's fields, qty and price being the fill's */
static int n_customers, n_accounts, n_products, n_orders, n_fills;
static int session_open, session_no;
static char das[256], login_uid[32];

/* UTF-8 text as a BSTR: 4-byte length in bytes, UTF-16LE characters, 16-bit 0. */
static uint16_t *bstr(const char *text)
{
    const unsigned char *u = (const unsigned char *)text;
    uint32_t *block = malloc(4 + (strlen(text) + 1) * 2);
    uint16_t *w = (uint16_t *)(block + 1);
    size_t k = 0;
    while (*u) {
        uint32_t c = *u++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        for (; more && (*u & 0xC0) == 0x80; more--) c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            w[k++] = 0xD800 | (c >> 10);
            c = 0xDC00 | (c & 0x3FF);
        }
        w[k++] = (uint16_t)c;
    }
    w[k] = 0;
    block[0] = (uint32_t)(k * 2);
    return w;
}

static const char *arg(cJSON *param, const char *name)
{
    const char *value = cJSON_GetStringValue(cJSON_GetObjectItem(param, name));
    return value ? value : "";
}

static char *print(cJSON *js)
{
    char *text = cJSON_PrintUnformatted(js);
    cJSON_Delete(js);
    return text;
}

static cJSON *result(int ok)
{
    cJSON *js = cJSON_CreateObject();
    cJSON_AddStringToObject(js, "ResultOK", ok ? "1" : "0");
    return js;
}

static char *fail(const char *msg)
{
    cJSON *js = result(0);
    cJSON_AddStringToObject(js, "ErrorMsg", msg);
    return print(js);
}

static void add_int(cJSON *js, const char *name, int value)
{
    char text[16];
    snprintf(text, sizeof text, "%d", value);
    cJSON_AddStringToObject(js, name, text);
}

static void add_price(cJSON *js, double price)
{
    char text[32];
    snprintf(text, sizeof text, "%g", price);
    cJSON_AddStringToObject(js, "Price", text);
}

static void send_event(int id, cJSON *data)
{
    cJSON *js = cJSON_CreateObject();
    add_int(js, "EventID", id);
    cJSON_AddItemToObject(js, "Data", data);
    char *text = print(js);
    if (callback) {
        uint16_t *arg_bstr = bstr(text);
        free(callback(arg_bstr));
        free((uint32_t *)arg_bstr - 1);
    }
    free(text);
}

static bool load_data(void)
{
    Dl_info info;
    char path[4096], line[1024];
    dladdr((void *)load_data, &info);
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "broker.txt");
    FILE *f = fopen(path, "r");
    if (!f) return false;
    n_customers = n_accounts = n_products = 0;
    while (fgets(line, sizeof line, f)) {
        char *kind = strtok(line, "|\r\n");
        if (!kind || kind[0] == '#') continue;
        char *a = strtok(NULL, "|\r\n"), *b = strtok(NULL, "|\r\n"), *c = strtok(NULL, "|\r\n"), *d = strtok(NULL, "|\r\n");
        if (!strcmp(kind, "CUST") && d && n_customers < MAX_ROWS) {
            Customer *cu = &customers[n_customers++];
            snprintf(cu->uid, sizeof cu->uid, "%s", a);
            snprintf(cu->pwd, sizeof cu->pwd, "%s", b);
            cu->permit = atoi(c);
            snprintf(cu->name, sizeof cu->name, "%s", d);
        } else if (!strcmp(kind, "ACCT") && d && n_accounts < MAX_ROWS) {
            Account *ac = &accounts[n_accounts++];
            snprintf(ac->id, sizeof ac->id, "%s-%s-%s", b, a, c);
            snprintf(ac->uid, sizeof ac->uid, "%s", a);
            snprintf(ac->type, sizeof ac->type, "%s", d);
        } else if (!strcmp(kind, "PROD") && b && n_products < MAX_ROWS) {
            snprintf(products[n_products].type, sizeof products[0].type, "%s", a);
            snprintf(products[n_products++].ids, sizeof products[0].ids, "%s", b);
        }
    }
    fclose(f);
    return true;
}

static Customer *find_customer(const char *uid)
{
    for (int i = 0; i < n_customers; i++)
        if (!strcmp(customers[i].uid, uid)) return &customers[i];
    return NULL;
}

static Customer *logged_in(const char *uid)
{
    return login_uid[0] && !strcmp(uid, login_uid) ? find_customer(uid) : NULL;
}

/* The index-th account of the customer, or NULL past the last one. */
static Account *customer_account(const char *uid, int index)
{
    for (int i = 0; i < n_accounts; i++)
        if (!strcmp(accounts[i].uid, uid) && index-- == 0) return &accounts[i];
    return NULL;
}

static bool own_account(const char *id)
{
    Account *ac;
    for (int i = 0; (ac = customer_account(login_uid, i)) != NULL; i++)
        if (!strcmp(ac->id, id)) return true;
    return false;
}

static void account_record(char *out, size_t size, Account *ac)
{
    snprintf(out, size, "%s,%s,%s,%s", ac->id, find_customer(ac->uid)->name, ac->uid, ac->type);
}

/* An order record, or with is_fill the fill's OID, account, product, side, price and quantity. */
static cJSON *order_json(Order *o, int is_fill)
{
    cJSON *js = cJSON_CreateObject();
    cJSON_AddStringToObject(js, "OID", o->oid);
    cJSON_AddStringToObject(js, "AccountID", o->acct);
    cJSON_AddStringToObject(js, "ProductID", o->product);
    add_int(js, "BS", o->bs);
    add_price(js, o->price);
    add_int(js, "Qty", o->qty);
    if (is_fill) return js;
    cJSON_AddStringToObject(js, "OrderNo", o->no);
    add_int(js, "MatchQty", o->matched);
    add_int(js, "PreOrder", o->pre_order);
    cJSON_AddStringToObject(js, "Status", o->cancelled ? "Cancelled" : o->qty > 0 ? "Working" : "Filled");
    return js;
}

static void fill(Order *o, int qty, double price)
{
    Order *f = &fills[n_fills++];
    *f = *o;
    f->qty = qty;
    f->price = price;
    o->qty -= qty;
    o->matched += qty;
    send_event(4, order_json(f, 1));
}

/* Fills the new order against working orders of the same product on the other side. */
static void match(Order *o)
{
    for (int i = 0; i < n_orders && o->qty > 0 && n_fills < MAX_ROWS - 1; i++) {
        Order *w = &orders[i];
        if (w == o || w->cancelled || w->qty <= 0 || w->bs == o->bs ||
            strcmp(w->market, o->market) || strcmp(w->product, o->product)) continue;
        double buy = o->bs == 1 ? o->price : w->price, sell = o->bs == 1 ? w->price : o->price;
        if (buy < sell) continue;
        int qty = o->qty < w->qty ? o->qty : w->qty;
        double price = w->price;
        fill(w, qty, price);
        fill(o, qty, price);
    }
}

static char *new_order(const char *market, cJSON *param)
{
    const char *acct = arg(param, "AccountID");
    int qty = atoi(arg(param, "Qty")), bs = atoi(arg(param, "BS"));
    if (!own_account(acct)) return fail("帳號不屬於登入客戶");
    if (qty < 1) return fail("委託數量需大於0");
    if (bs != 1 && bs != 2) return fail("買賣別錯誤");
    if (n_orders >= MAX_ROWS) return fail("委託筆數已滿");
    Order *o = &orders[n_orders++];
    memset(o, 0, sizeof *o);
    snprintf(o->oid, sizeof o->oid, "%d", n_orders);
    snprintf(o->no, sizeof o->no, "A%04d", n_orders);
    snprintf(o->acct, sizeof o->acct, "%s", acct);
    snprintf(o->market, sizeof o->market, "%s", market);
    snprintf(o->product, sizeof o->product, "%s", arg(param, "ProductID"));
    o->bs = bs;
    o->qty = qty;
    o->price = atof(arg(param, "Price"));
    o->pre_order = atoi(arg(param, "PreOrder"));
    send_event(1, order_json(o, 0));
    match(o);
    cJSON *js = result(1);
    cJSON_AddStringToObject(js, "OrderNo", o->no);
    cJSON_AddStringToObject(js, "OID", o->oid);
    return print(js);
}

/* modify_type: 0 quantity, 1 cancel, 2 price. */
static char *modify_order(const char *market, int modify_type, cJSON *param)
{
    const char *acct = arg(param, "AccountID"), *oid = arg(param, "OID");
    if (!own_account(acct)) return fail("帳號不屬於登入客戶");
    Order *o = NULL;
    for (int i = 0; i < n_orders; i++)
        if (!strcmp(orders[i].oid, oid) && !strcmp(orders[i].acct, acct) && !strcmp(orders[i].market, market))
            o = &orders[i];
    if (!o || o->cancelled || o->qty <= 0) return fail("查無可刪改的委託單");
    if (modify_type == 0) {
        int qty = atoi(arg(param, "Qty"));
        if (qty < 1) return fail("委託數量需大於0");
        o->qty = qty;
    } else if (modify_type == 2) {
        o->price = atof(arg(param, "Price"));
    } else if (modify_type == 1) {
        o->cancelled = 1;
    } else {
        return fail("刪改類型錯誤");
    }
    send_event(modify_type == 1 ? 3 : 2, order_json(o, 0));
    cJSON *js = result(1);
    cJSON_AddStringToObject(js, "OrderNo", o->no);
    cJSON_AddStringToObject(js, "OID", o->oid);
    return print(js);
}

/* kind: 'O' orders, 'M' fills, 'P' net position per product. */
static char *query(const char *market, char kind, cJSON *param)
{
    const char *acct = arg(param, "AccountID");
    if (!own_account(acct)) return fail("帳號不屬於登入客戶");
    cJSON *js = result(1), *data = cJSON_AddArrayToObject(js, "Data");
    for (int i = 0; kind == 'O' && i < n_orders; i++)
        if (!strcmp(orders[i].acct, acct) && !strcmp(orders[i].market, market))
            cJSON_AddItemToArray(data, order_json(&orders[i], 0));
    for (int i = 0; kind != 'O' && i < n_fills; i++) {
        Order *f = &fills[i];
        if (strcmp(f->acct, acct) || strcmp(f->market, market)) continue;
        if (kind == 'M') { cJSON_AddItemToArray(data, order_json(f, 1)); continue; }
        int seen = 0, net = 0;
        for (int j = 0; j < i; j++)
            seen |= !strcmp(fills[j].acct, acct) && !strcmp(fills[j].market, market) && !strcmp(fills[j].product, f->product);
        if (seen) continue;
        for (int j = i; j < n_fills; j++)
            if (!strcmp(fills[j].acct, acct) && !strcmp(fills[j].market, market) && !strcmp(fills[j].product, f->product))
                net += fills[j].bs == 1 ? fills[j].qty : -fills[j].qty;
        cJSON *pos = cJSON_CreateObject();
        cJSON_AddStringToObject(pos, "ProductID", f->product);
        add_int(pos, "Qty", net);
        cJSON_AddItemToArray(data, pos);
    }
    return print(js);
}

static char *login(cJSON *param)
{
    Customer *cu = find_customer(arg(param, "UID"));
    if (!cu) return fail("查無此客戶");
    if (strcmp(cu->pwd, arg(param, "Pwd"))) return fail("密碼錯誤");
    if (!cu->permit) return fail("尚未開通API交易權限");
    snprintf(login_uid, sizeof login_uid, "%s", cu->uid);
    return print(result(1));
}

static char *down_token(cJSON *param)
{
    Customer *cu = logged_in(arg(param, "UID"));
    if (!cu || !cu->permit) return fail("尚未登入或沒有API交易權限");
    char tsid[16], token[1024];
    snprintf(tsid, sizeof tsid, "TS%04d", session_no);
    snprintf(token, sizeof token, "TSID=%s\r\nUID=%s\r\nName=%s\r\nTradeDas=%s\r\nIssued=%ld\r\n",
             tsid, cu->uid, cu->name, das, (long)time(NULL));
    cJSON *js = result(1);
    cJSON_AddStringToObject(js, "DownToken", token);
    cJSON_AddStringToObject(js, "TSID", tsid);
    return print(js);
}

static char *accounts_reply(const char *action, cJSON *param)
{
    const char *uid = arg(param, "UID");
    if (!logged_in(uid)) return fail("尚未登入");
    char record[512], list[8192] = "";
    Account *ac;
    int count = 0;
    while (customer_account(uid, count)) count++;
    if (!strcmp(action, "GetAccountCount")) {
        snprintf(list, sizeof list, "%d", count);
        return strdup(list);
    }
    cJSON *js;
    if (!strcmp(action, "GetAccount")) {
        int index = atoi(arg(param, "Index"));
        if (index < 0 || !(ac = customer_account(uid, index))) return fail("帳號索引超出範圍");
        account_record(record, sizeof record, ac);
        js = result(1);
        cJSON_AddStringToObject(js, "Account", record);
        return print(js);
    }
    for (int i = 0; i < count; i++) {
        account_record(record, sizeof record, customer_account(uid, i));
        if (i) strncat(list, ";", sizeof list - strlen(list) - 1);
        strncat(list, record, sizeof list - strlen(list) - 1);
    }
    js = result(1);
    cJSON_AddStringToObject(js, "AccountList", list);
    return print(js);
}

static char *handle(const char *action, cJSON *param, bool *ok)
{
    char text[512];
    if (!strcmp(action, "Init")) {
        if (!load_data()) return fail("讀不到 broker.txt");
        n_orders = n_fills = 0;
        login_uid[0] = 0;
        snprintf(das, sizeof das, "%s", arg(param, "TradeDas"));
        session_open = 1;
        session_no++;
        return print(result(1));
    }
    if (!strcmp(action, "Test")) {
        cJSON *js = result(1);
        cJSON_AddStringToObject(js, "TradeDas", das);
        cJSON_AddStringToObject(js, "Session", session_open ? "open" : "closed");
        cJSON_AddStringToObject(js, "UID", login_uid);
        return print(js);
    }
    if (!session_open) return fail("尚未連線，請先呼叫 Init");
    if (!strcmp(action, "Fini")) { session_open = 0; return print(result(1)); }
    if (!strcmp(action, "Login")) return login(param);
    if (!strcmp(action, "Logout")) {
        const char *uid = arg(param, "UID");
        if (!uid[0] || !strcmp(uid, login_uid)) login_uid[0] = 0;
        return print(result(1));
    }
    if (!strcmp(action, "XQApiPermit")) {
        Customer *cu = logged_in(arg(param, "UID"));
        *ok = cu && cu->permit;
        return print(result(*ok));
    }
    if (!strcmp(action, "GetConfig")) {
        snprintf(text, sizeof text, "<Result><Data><Config><Extra><XQTradeSignUrl url=\"https://%s/Sign\"/>"
                 "</Extra></Config></Data></Result>", das);
        return strdup(text);
    }
    if (!strcmp(action, "DownToken")) return down_token(param);
    if (!strcmp(action, "GetAccountCount") || !strcmp(action, "GetAccount") || !strcmp(action, "GetAccountList"))
        return accounts_reply(action, param);
    if (!strcmp(action, "SetLotSizeData")) return arg(param, "LotSizeData")[0] ? print(result(1)) : fail("LotSizeData 不可為空");
    if (!strcmp(action, "SetEchoType")) {
        int cmd = atoi(arg(param, "CmdType")), echo = atoi(arg(param, "EchoType"));
        if (cmd < 1 || cmd > 2 || echo < 0 || echo > 2) return fail("CmdType 或 EchoType 超出範圍");
        return print(result(1));
    }
    if (!strcmp(action, "Stock_NewOrder")) return new_order("STK", param);
    if (!strcmp(action, "FutOptNewOrder")) return new_order("TFX", param);
    if (!strcmp(action, "HK_NewOrder")) return new_order("HK", param);
    if (!strcmp(action, "Stock_ModifyOrder")) return modify_order("STK", atoi(arg(param, "ModifyType")), param);
    if (!strcmp(action, "FutOptModifyOrder")) return modify_order("TFX", atoi(arg(param, "ModifyType")), param);
    if (!strcmp(action, "HK_ModifyOrder")) return modify_order("HK", 0, param);
    if (!strcmp(action, "Stock_CancelOrder")) return modify_order("STK", 1, param);
    if (!strcmp(action, "FutOptCancelOrder")) return modify_order("TFX", 1, param);
    const char *queries[] = { "StockQueryOrder", "StockQueryMatch", "StockQueryPosition",
                              "FutOptQueryOrder", "FutOptQueryMatch", "FutOptQueryOI",
                              "QueryOrder", "QueryMatch", "QueryPosition" };
    const char *markets[] = { "STK", "TFX", "HK" };
    for (int i = 0; i < 9; i++)
        if (!strcmp(action, queries[i])) return query(markets[i / 3], "OMP"[i % 3], param);
    if (!strcmp(action, "GetSymbolTblStockID")) {
        for (int i = 0; i < n_products; i++)
            if (!strcmp(products[i].type, arg(param, "Type"))) {
                cJSON *js = result(1);
                cJSON_AddStringToObject(js, "SymbolTblID", products[i].ids);
                return print(js);
            }
        return fail("查無此市場的商品");
    }
    snprintf(text, sizeof text, "不支援的 Action: %s", action);
    return fail(text);
}

bool SetCSharpCallbackFunction(Callback fn)
{
    callback = fn;
    return true;
}

bool XQTradeCallFunction(const char *request, uint16_t **reply)
{
    cJSON *req = cJSON_Parse(request);
    const char *action = cJSON_GetStringValue(cJSON_GetObjectItem(req, "Action"));
    bool ok, permit = false;
    char *text = action ? handle(action, cJSON_GetObjectItem(req, "Param"), &permit) : fail("request 格式錯誤");
    cJSON *js = cJSON_Parse(text);
    const char *result_ok = cJSON_GetStringValue(cJSON_GetObjectItem(js, "ResultOK"));
    ok = action && !strcmp(action, "XQApiPermit") ? permit : !result_ok || strcmp(result_ok, "0");
    cJSON_Delete(js);
    cJSON_Delete(req);
    *reply = bstr(text);
    free(text);
    return ok;
}
