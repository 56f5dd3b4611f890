/*
 * Lists the profile fields a patch can carry; Schedule starts empty while the arrays default to
 * null.
 */
using System.Collections.Generic;

namespace GalvoTra.Client.BackupEngine.Models;

public class ProfilePatchModel
{
    public string Title { get; set; }

    public string[] Paths { get; set; }

    public string[] Excludes { get; set; }

    public List<ScheduleInfo> Schedule { get; set; } = new();
}
