-- Schema of the Employee data that EmployeeDAL reads through TestApp_spGetAllEmployee.
CREATE TABLE Employee
(
    EmployeeID int IDENTITY(1, 1) PRIMARY KEY,
    EmployeeCode nvarchar(20) NOT NULL,
    Name nvarchar(100) NOT NULL,
    Department nvarchar(50) NOT NULL,
    Salary float NOT NULL
)
GO

-- Returns one page of employees and the number of all of them. @sortBy is '<Column>',
-- '<Column> ASC' or '<Column> DESC' for one of the five columns; null or empty sorts by EmployeeID.
-- It is checked against the column names and only chooses among fixed ORDER BY terms.
CREATE PROCEDURE TestApp_spGetAllEmployee
    @startIndex int,
    @pageSize int,
    @sortBy nvarchar(30) = NULL,
    @totalEmployees int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;

    IF ISNULL(@sortBy, N'') = N'' SET @sortBy = N'EmployeeID';
    DECLARE @space int = CHARINDEX(N' ', @sortBy);
    DECLARE @column nvarchar(30) = CASE WHEN @space = 0 THEN @sortBy ELSE LEFT(@sortBy, @space - 1) END;
    DECLARE @direction nvarchar(30) = CASE WHEN @space = 0 THEN N'ASC' ELSE SUBSTRING(@sortBy, @space + 1, 30) END;

    IF @column NOT IN (N'EmployeeID', N'EmployeeCode', N'Name', N'Department', N'Salary')
        OR @direction NOT IN (N'ASC', N'DESC')
    BEGIN
        RAISERROR(N'Invalid sortBy ''%s''.', 16, 1, @sortBy);
        RETURN;
    END

    SELECT @totalEmployees = COUNT(*) FROM Employee;

    SELECT EmployeeID, EmployeeCode, Name, Department, Salary
    FROM Employee
    ORDER BY
        CASE WHEN @direction = N'ASC' THEN CASE @column WHEN N'EmployeeCode' THEN EmployeeCode
            WHEN N'Name' THEN Name WHEN N'Department' THEN Department END END ASC,
        CASE WHEN @direction = N'DESC' THEN CASE @column WHEN N'EmployeeCode' THEN EmployeeCode
            WHEN N'Name' THEN Name WHEN N'Department' THEN Department END END DESC,
        CASE WHEN @column = N'Salary' AND @direction = N'ASC' THEN Salary END ASC,
        CASE WHEN @column = N'Salary' AND @direction = N'DESC' THEN Salary END DESC,
        CASE WHEN @column = N'EmployeeID' AND @direction = N'DESC' THEN EmployeeID END DESC,
        EmployeeID
    OFFSET @startIndex ROWS FETCH NEXT @pageSize ROWS ONLY;
END
GO
