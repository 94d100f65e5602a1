/* The in-memory form of an app control, shared by the native stand-ins: the app-control library makes and changes
 * them, the others read one they are handed; and the installed applications that a request can reach. */
#ifndef STUB_APP_CONTROL_H
#define STUB_APP_CONTROL_H

#include "bundle.h"

typedef struct app_control_s {
	char *operation, *app_id, *uri, *mime, *caller;
	bundle extras;
} app_control;

/* The launcher's answer to a request that no installed application takes. */
enum { APP_CONTROL_ERROR_APP_NOT_FOUND = -0x01100000 | 0x21 };

/* Whether one of a filter's fields (operation, MIME type, URI scheme) takes the request: the operation alike, and the
 * MIME type (one that ends in "/" and a star takes any of that type) and URI scheme that the filter names, if it names them. */
static inline int stub_filter_takes(char filter[3][1024], const app_control *request)
{
	size_t mime = strlen(filter[1]), scheme = strlen(filter[2]);
	return request->operation && strcmp(filter[0], request->operation) == 0 &&
		(!mime || (request->mime && (strcmp(filter[1], request->mime) == 0 ||
			(mime > 1 && strcmp(filter[1] + mime - 2, "/*") == 0 && strncmp(request->mime, filter[1], mime - 1) == 0)))) &&
		(!scheme || (request->uri && strncmp(request->uri, filter[2], scheme) == 0 && request->uri[scheme] == ':'));
}

/* Reads stub-data/apps.json as the JSON it is ({"packages": [{"apps": [{"id", "controls": [filter...]}]}]}): whether
 * an installed application has the id APP_ID, or, with no id, whether one of its filters takes REQUEST. */
static inline int stub_app_found(const char *app_id, const app_control *request)
{
	FILE *data = stub_data_open("apps.json", "r");
	char in[16][32] = { "" }, key[32] = "", text[1024], filter[3][1024];
	const char *fields[] = { "operation", "mime", "uri" };
	int depth = 0, found = 0, c;
	while (data && !found && (c = fgetc(data)) != EOF) {
		if (c == '"') {
			size_t length = 0;
			while ((c = fgetc(data)) != EOF && c != '"')
				if (length < sizeof text - 1)
					text[length++] = c == '\\' ? fgetc(data) : c;
			text[length] = '\0';
			while ((c = fgetc(data)) == ' ' || c == '\t' || c == '\r' || c == '\n')
				;
			if (c == ':') {
				snprintf(key, sizeof key, "%.31s", text);
				continue;
			}
			ungetc(c, data);
			if (app_id && strcmp(in[depth], "apps") == 0 && strcmp(key, "id") == 0)
				found = strcmp(text, app_id) == 0;
			for (int i = 0; i < 3; i++)
				if (strcmp(in[depth], "controls") == 0 && strcmp(key, fields[i]) == 0)
					snprintf(filter[i], sizeof filter[i], "%s", text);
			key[0] = '\0';
		} else if ((c == '{' || c == '[') && depth < 15) {
			/* A container is known by the key it stands under; an array's items by the array's key. */
			depth++;
			snprintf(in[depth], sizeof in[depth], "%.31s", key[0] ? key : in[depth - 1]);
			if (c == '{')
				filter[0][0] = filter[1][0] = filter[2][0] = '\0';
			key[0] = '\0';
		} else if (c == '}' || c == ']') {
			if (c == '}' && !app_id && strcmp(in[depth], "controls") == 0)
				found = stub_filter_takes(filter, request);
			if (depth > 0)
				depth--;
		} else if (c == ',') {
			key[0] = '\0';
		}
	}
	if (data)
		fclose(data);
	return found;
}

#endif
