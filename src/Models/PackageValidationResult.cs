/*
 * Collects validation messages; a result is valid only when none exist.
 */
using System.Collections.Generic;

namespace Ralvirix.Bootstrapper.Models;

public class PackageValidationResult
{
    public List<string> Messages { get; set; } = new();
    public bool IsValid => Messages.Count == 0;
}
