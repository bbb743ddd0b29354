/*
 * Stand-in for NrEdfLib_x64.dll / NrEdfLib_x86.dll, the native EDF library that
 * BellaRio.Edf.EdfLibDll loads. Written from EdfLib.cs's calls: the seven exports it binds,
 * with the EDF+ work handed to Debian's libedf. Built under the DLL's file name by
 * native.targets, found by dlopen through LD_LIBRARY_PATH.
 */
#include <edflib.h>
#include <iconv.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct { unsigned Enable; float Rate; float Resolution; float Range; } t_EdfSettings;
typedef struct { int FileHandle; int SignalsCount; int DatarecordsCount; int AnnotationsCount; } t_EdfHeader;
typedef struct { int Samples_Datarecord; } t_EdfParam;
#pragma pack(pop)

#define FILES_MAX 64
#define PARAMS_MAX 1024 /* the caller's array: EdfLibDll.EDFLIB_MAXSIGNALS */

/* One data record being gathered for a file open for writing, or the record size of one open for reading. */
typedef struct { int signals; int samples; int signal; int filled; int *record; } t_EdfFile;
static t_EdfFile files[FILES_MAX];

/* The caller's names are in code page 1251; the file system here takes UTF-8. */
static void name_to_utf8(const char *name, char *out, size_t size)
{
    iconv_t cd = iconv_open("UTF-8", "CP1251");
    char *in = (char *)name, *dst = out;
    size_t in_left = strlen(name), out_left = size - 1;
    if (cd == (iconv_t)-1 || iconv(cd, &in, &in_left, &dst, &out_left) == (size_t)-1)
    {
        strncpy(out, name, size - 1);
        dst = out + strlen(out);
    }
    *dst = 0;
    if (cd != (iconv_t)-1) iconv_close(cd);
}

static t_EdfFile *file_of(int handle)
{
    return (handle >= 0 && handle < FILES_MAX) ? &files[handle] : 0;
}

static int write_record(int handle, t_EdfFile *f)
{
    int rslt = 0;
    for (int s = 0; s < f->signals; s++)
    {
        if (edfwrite_digital_samples(handle, f->record + s * f->samples) != 0) rslt = -1;
    }
    f->filled = 0;
    return rslt;
}

int nrEdfOpenWrite(const char *name, int bdf, unsigned count, t_EdfSettings *settings)
{
    char path[4096];
    name_to_utf8(name, path, sizeof(path));
    int handle = edfopen_file_writeonly(path, bdf ? EDFLIB_FILETYPE_BDFPLUS : EDFLIB_FILETYPE_EDFPLUS, (int)count);
    t_EdfFile *f = file_of(handle);
    if (f == 0) return handle < 0 ? handle : -1;

    int dig_limit = bdf ? 8388607 : 32767;
    for (unsigned s = 0; s < count; s++)
    {
        int dig_max = (int)lround(settings[s].Range / settings[s].Resolution);
        if (dig_max > dig_limit || dig_max <= 0) dig_max = dig_limit;
        edf_set_samplefrequency(handle, s, (int)lround(settings[s].Rate));
        edf_set_digital_maximum(handle, s, dig_max);
        edf_set_digital_minimum(handle, s, -dig_max);
        edf_set_physical_maximum(handle, s, dig_max * (double)settings[s].Resolution);
        edf_set_physical_minimum(handle, s, -dig_max * (double)settings[s].Resolution);
    }
    f->signals = (int)count;
    f->samples = (int)lround(settings[0].Rate);
    f->signal = 0;
    f->filled = 0;
    f->record = calloc((size_t)f->signals * f->samples, sizeof(int));
    return handle;
}

int nrEdfWriteData(int handle, int *samples, unsigned sizeInBytes)
{
    t_EdfFile *f = file_of(handle);
    if (f == 0 || f->record == 0) return -1;
    unsigned n = sizeInBytes / sizeof(int);
    int rslt = 0;
    for (unsigned i = 0; i < n; i++)
    {
        f->record[f->signal * f->samples + f->filled] = samples[i];
        if (++f->signal < f->signals) continue;
        f->signal = 0;
        if (++f->filled == f->samples && write_record(handle, f) != 0) rslt = -1;
    }
    return rslt;
}

int nrEdfWriteAnnotation(int handle, double onsetSeconds, double durationSeconds, const char *text)
{
    long long duration = durationSeconds > 0 ? llround(durationSeconds * 10000) : -1;
    return edfwrite_annotation_utf8(handle, llround(onsetSeconds * 10000), duration, text) == 0 ? 0 : -1;
}

int nrEdfClose(int handle)
{
    t_EdfFile *f = file_of(handle);
    if (f == 0) return -1;
    int rslt = 0;
    if (f->record != 0)
    {
        /* A last, incomplete record is padded with zeros. */
        if (f->filled > 0 || f->signal > 0)
        {
            for (int s = 0; s < f->signals; s++)
            {
                int from = f->filled + (s < f->signal ? 1 : 0);
                memset(f->record + s * f->samples + from, 0, (size_t)(f->samples - from) * sizeof(int));
            }
            rslt = write_record(handle, f);
        }
        free(f->record);
    }
    memset(f, 0, sizeof(*f));
    if (edfclose_file(handle) != 0) rslt = -1;
    return rslt;
}

int nrEdfOpenRead(const char *name, t_EdfHeader *header, t_EdfParam *params)
{
    char path[4096];
    struct edf_hdr_struct hdr;
    name_to_utf8(name, path, sizeof(path));
    if (edfopen_file_readonly(path, &hdr, EDFLIB_READ_ALL_ANNOTATIONS) != 0) return -1;

    t_EdfFile *f = file_of(hdr.handle);
    if (f == 0 || hdr.edfsignals > PARAMS_MAX)
    {
        edfclose_file(hdr.handle);
        return -1;
    }
    header->FileHandle = hdr.handle;
    header->SignalsCount = hdr.edfsignals;
    header->DatarecordsCount = (int)hdr.datarecords_in_file;
    header->AnnotationsCount = (int)hdr.annotations_in_file;
    for (int s = 0; s < hdr.edfsignals; s++)
    {
        params[s].Samples_Datarecord = hdr.signalparam[s].smp_in_datarecord;
    }
    memset(f, 0, sizeof(*f));
    f->signals = hdr.edfsignals;
    f->samples = hdr.edfsignals > 0 ? hdr.signalparam[0].smp_in_datarecord : 0;
    return 0;
}

int nrEdfReadNextData(int handle, double *buffer, unsigned sizeInBytes)
{
    t_EdfFile *f = file_of(handle);
    if (f == 0 || (size_t)f->signals * f->samples * sizeof(double) > sizeInBytes) return -1;
    double *tmp = malloc((size_t)f->samples * sizeof(double));
    int count = 0;
    for (int s = 0; s < f->signals; s++)
    {
        int n = edfread_physical_samples(handle, s, f->samples, tmp);
        if (n < 0)
        {
            count = -1;
            break;
        }
        if (s == 0) count = n;
        for (int i = 0; i < n && i < count; i++)
        {
            buffer[i * f->signals + s] = tmp[i];
        }
    }
    free(tmp);
    return count;
}

int nrEdfReadAnnotation(int handle, int n, double *onsetSeconds, double *durationSeconds, char *text, int size)
{
    struct edf_annotation_struct annot;
    if (size <= 0 || edf_get_annotation(handle, n, &annot) != 0) return -1;
    *onsetSeconds = (double)annot.onset / EDFLIB_TIME_DIMENSION;
    *durationSeconds = annot.duration_l > 0 ? (double)annot.duration_l / EDFLIB_TIME_DIMENSION : 0;
    strncpy(text, annot.annotation, (size_t)size - 1);
    text[size - 1] = 0;
    return 0;
}
