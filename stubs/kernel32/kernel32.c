/*
 * Stand-in for the two INI functions of Windows' kernel32 that MVC.DAL's CIniFileProcess
 * imports: GetPrivateProfileString and WritePrivateProfileString. Built as libkernel32.so beside
 * MVC.DAL.dll, where Mono looks for "kernel32". Strings arrive as UTF-8. Section and key names
 * match without regard to case; spaces around names and values are not part of them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* Reads the whole file into a new zero-terminated buffer, or returns NULL. */
static char *read_file(const char *path, long *length)
{
	FILE *f = fopen(path, "rb");
	if (f == NULL)
		return NULL;
	fseek(f, 0, SEEK_END);
	*length = ftell(f);
	fseek(f, 0, SEEK_SET);
	char *text = malloc(*length + 1);
	*length = (long)fread(text, 1, *length, f);
	text[*length] = '\0';
	fclose(f);
	return text;
}

/* Trims spaces and line ends from both sides of [*start, *end). */
static void trim(const char **start, const char **end)
{
	while (*start < *end && isspace((unsigned char)**start))
		(*start)++;
	while (*end > *start && isspace((unsigned char)(*end)[-1]))
		(*end)--;
}

static int same_name(const char *start, const char *end, const char *name)
{
	size_t n = strlen(name);
	return (size_t)(end - start) == n && strncasecmp(start, name, n) == 0;
}

/*
 * Walks the lines of text. For the key in the section it sets *value and *value_end to the
 * trimmed value and returns the line's start; it returns NULL when the key is missing. *insert
 * is where a new key line belongs: after the section's last line that is not blank, or NULL when
 * the section is missing.
 */
static const char *find_key(const char *text, const char *section, const char *key,
	const char **value, const char **value_end, const char **insert)
{
	int in_section = 0;
	*insert = NULL;
	for (const char *line = text; *line != '\0';)
	{
		const char *next = strchr(line, '\n');
		next = next == NULL ? line + strlen(line) : next + 1;
		const char *start = line, *end = next;
		trim(&start, &end);
		if (start < end && *start == '[' && end[-1] == ']')
		{
			in_section = same_name(start + 1, end - 1, section);
			if (in_section)
				*insert = next;
		}
		else if (in_section && start < end)
		{
			*insert = next;
			const char *equals = memchr(start, '=', end - start);
			if (equals != NULL)
			{
				const char *name_end = equals;
				trim(&start, &name_end);
				if (same_name(start, name_end, key))
				{
					*value = equals + 1;
					*value_end = end;
					trim(value, value_end);
					return line;
				}
			}
		}
		line = next;
	}
	return NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *buffer, int size, const char *path)
{
	long length;
	const char *value = def == NULL ? "" : def, *value_end = value + strlen(value), *insert;
	char *text = read_file(path, &length);
	if (text != NULL)
		find_key(text, section, key, &value, &value_end, &insert);
	int count = 0;
	if (size > 0)
	{
		count = (int)(value_end - value) < size - 1 ? (int)(value_end - value) : size - 1;
		memcpy(buffer, value, count);
		buffer[count] = '\0';
	}
	free(text);
	return count;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value,
	const char *path)
{
	long length = 0;
	char *text = read_file(path, &length);
	if (text == NULL)
		text = calloc(1, 1);
	const char *found_value, *found_end, *insert;
	const char *line = find_key(text, section, key, &found_value, &found_end, &insert);
	FILE *f = fopen(path, "wb");
	if (f == NULL)
	{
		free(text);
		return 0;
	}
	if (line != NULL)
	{
		/* Replaces the whole line, keeping the rest of the file as it was. */
		const char *next = strchr(line, '\n');
		next = next == NULL ? text + length : next + 1;
		fwrite(text, 1, line - text, f);
		fprintf(f, "%s=%s\r\n", key, value);
		fputs(next, f);
	}
	else if (insert != NULL)
	{
		fwrite(text, 1, insert - text, f);
		if (insert > text && insert[-1] != '\n')
			fputs("\r\n", f);
		fprintf(f, "%s=%s\r\n", key, value);
		fputs(insert, f);
	}
	else
	{
		fputs(text, f);
		if (length > 0 && text[length - 1] != '\n')
			fputs("\r\n", f);
		fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
	}
	free(text);
	return fclose(f) == 0;
}
