/*
 * Serializable dialog data: chapters hold dialogs, each tied to a mission before and after it and
 * made of replicas with a speaker, line and emotion on each side. GetChapter scans linearly and
 * returns null when no chapter id matches.
 */
using System;
using UnityEngine;

[Serializable]
class DbReplic
{
    public string LeftReplica;
    public string LeftSpeaker;
    public string LeftEmotion;
    public string RightReplica;
    public string RightSpeaker;
    public string RightEmotion;
}
[Serializable]
class DbDialog
{
    public string Id;
    public string MissionBefore;
    public string MissionAfter;
    public DbReplic[] Replics;
}
[Serializable]
class DbDialogChapter
{
    public int Id;
    public DbDialog[] Dialogs;
}
[Serializable]
class DbDialogs
{
    public DbDialogChapter[] Chapters;

    public DbDialogChapter GetChapter(int id)
    {
        for (int i = 0; i < Chapters.Length; i++)
        {
            if (Chapters[i].Id == id) return Chapters[i];
        }
        return null;
    }
}
