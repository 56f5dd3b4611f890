/*
 * Carries the fields for a new profile; the restic repository and password must be set in the
 * object initializer and are also flagged for DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace GalvoTra.Client.BackupEngine.Models;

public class CreateProfileRequest
{
    public string ServerId { get; set; }
    public string Title { get; set; }
    public string[] Paths { get; set; }

    [Required]
    public required string ResticRepository { get; set; }

    [Required]
    public required string ResticPassword { get; set; }
}
