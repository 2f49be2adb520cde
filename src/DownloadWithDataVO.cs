/*
 * Value object holding only a success callback for a download.
 */
using System;

public struct DownloadWithDataVO
{
    public Action callbackOnSuccess;
}
