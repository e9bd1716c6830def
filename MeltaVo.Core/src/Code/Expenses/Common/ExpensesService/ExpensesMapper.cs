/*
 * Converts REST response JSON objects into the app's expense models. Every list method returns a
 * new list and never null: null input gives an empty list, and items whose single conversion
 * yields null are dropped. For types the dropped value is Unknown. Single-item methods copy fields
 * and parse text codes into enums through EnumerableUtils.ToEnumFromDescription with an explicit
 * fallback. CreateExpensesDeclaration calls the attachment and type converters for its nested
 * data, so one declaration JSON yields a fully built model.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Responses.Expenses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Expenses.Common.ExpensesService
{
    public static class ExpensesMapper
    {
        public static List<ExpensesAssignment> CreateExpensesAssignments(List<ExpensesAssignmentJson> input)
        {
            var result = new List<ExpensesAssignment>();
            if (input == null)
            {
                return result;
            }

            // A null element in the input list maps to null here and is skipped, so the result can
            // be shorter than the input.
            foreach (var item in input)
            {
                var expensesAssignment = CreateExpensesAssignment(item);
                if (expensesAssignment != null)
                {
                    result.Add(expensesAssignment);
                }
            }

            return result;
        }

        public static ExpensesAssignment CreateExpensesAssignment(ExpensesAssignmentJson input)
        {
            if (input == null)
            {
                return null;
            }

            return new ExpensesAssignment
            {
                Code = input.code,
                Description = input.description
            };
        }

        public static List<ExpensesDeclaration> CreateExpensesDeclarations(List<ExpensesDeclarationJson> input)
        {
            var result = new List<ExpensesDeclaration>();
            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                var expensesDeclaration = CreateExpensesDeclaration(item);
                if (expensesDeclaration != null)
                {
                    result.Add(expensesDeclaration);
                }
            }

            return result;
        }

        public static ExpensesDeclaration CreateExpensesDeclaration(ExpensesDeclarationJson input)
        {
            if (input == null)
            {
                return null;
            }

            // Received is passed as the fallback for the status text. Nested attachments pass
            // through CreateExpensesAttachments, so a null attachments array becomes an empty
            // list.
            var expensesDeclaration = new ExpensesDeclaration
            {
                Amount = input.amount,
                Attachments = CreateExpensesAttachments(input.attachments),
                DeclarationId = input.declarationId,
                ExpensesType = CreateExpensesType(input.expensesType),
                Name = input.name,
                Status = EnumerableUtils.ToEnumFromDescription(input.status, ExpensesDeclarationStatus.Received)
            };

            // The reason is parsed only when disapproveReason has text, with InvalidDeclaration as
            // the fallback. Otherwise ReasonRejectedStatus keeps the enum's default value.
            if (!string.IsNullOrEmpty(input.disapproveReason))
            {
                expensesDeclaration.ReasonRejectedStatus =
                    EnumerableUtils.ToEnumFromDescription(input.disapproveReason, ExpensesReasonRejectedStatus.InvalidDeclaration);
            }

            return expensesDeclaration;
        }

        public static List<ExpensesAttachment> CreateExpensesAttachments(List<ExpensesAttachmentJson> input)
        {
            var result = new List<ExpensesAttachment>();
            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                var expensesAttachment = CreateExpensesAttachment(item);
                if (expensesAttachment != null)
                {
                    result.Add(expensesAttachment);
                }
            }

            return result;
        }

        public static ExpensesAttachment CreateExpensesAttachment(ExpensesAttachmentJson input)
        {
            if (input == null)
            {
                return null;
            }

            // Only the three identity fields are copied. Path, bytes, progress, state and error
            // text keep their defaults.
            return new ExpensesAttachment
            {
                DocumentId = input.documentId,
                FileName = input.fileName,
                FileType = input.fileType
            };
        }

        public static List<ExpensesType> CreateExpensesTypes(List<ExpensesTypeJson> input)
        {
            var result = new List<ExpensesType>();
            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                var expensesType = CreateExpensesType(item);
                // Unknown acts as the failure marker. Null entries and names that resolve to
                // Unknown are both left out, so [null, unrecognised, valid] yields one element.
                if (expensesType != ExpensesType.Unknown)
                {
                    result.Add(expensesType);
                }
            }

            return result;
        }

        public static ExpensesType CreateExpensesType(ExpensesTypeJson input)
        {
            if (input == null)
            {
                return ExpensesType.Unknown;
            }

            // The type is read from the JSON name text, and Unknown is the fallback passed for a
            // null object.
            return EnumerableUtils.ToEnumFromDescription(input.name, ExpensesType.Unknown);
        }

        public static List<ExpensesWeek> CreateExpensesWeeks(List<ExpensesWeekJson> input)
        {
            var result = new List<ExpensesWeek>();
            if (input == null)
            {
                return result;
            }

            foreach (var item in input)
            {
                var expensesWeek = CreateExpensesWeek(item);
                if (expensesWeek != null)
                {
                    result.Add(expensesWeek);
                }
            }

            return result;
        }

        public static ExpensesWeek CreateExpensesWeek(ExpensesWeekJson input)
        {
            if (input == null)
            {
                return null;
            }

            // The dates are copied unchanged, so their kind and time of day come straight from the
            // deserialized JSON.
            return new ExpensesWeek
            {
                Year = input.year,
                WeekNumber = input.weekNumber,
                StartDate = input.startDate,
                EndDate = input.endDate
            };
        }
    }
}
