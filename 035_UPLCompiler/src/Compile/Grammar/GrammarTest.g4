/*
 * The user-program language as the preprocessor hands it over: one statement a line, comments,
 * directives, task/function headers, labels and runtask already rewritten. The build generates
 * GrammarTestLexer and GrammarTestParser from this file; the visitor and listener interfaces and
 * base classes are the checked-in ones in src/.
 */
grammar GrammarTest;

program
    : statementSeq EOF
    ;

statementSeq
    : (statement NL+)*
    ;

statement
    : forS
    | whileS
    | continueS
    | breakS
    | ifElseS
    | switchCaseS
    | simpleAssignS
    | assignS
    | incrementS
    | decrementS
    | selfMathS
    | ptrAssignS
    | simpleAssignID
    | assignID
    | incrementID
    | decrementID
    | selfMathID
    | ptrAssignID
    | ptrAssignExprS
    | arrayInitList
    | arrayInitListAll
    | funcAssign
    | funcCall
    | commandS
    | commandID
    ;

forInitS
    : simpleAssignS
    | assignS
    | simpleAssignID
    | assignID
    ;

forLoopS
    : incrementS
    | decrementS
    | selfMathS
    | simpleAssignS
    | assignS
    | incrementID
    | decrementID
    | selfMathID
    | simpleAssignID
    | assignID
    ;

forS
    : FOR LPAREN init=forInitS SEMI logic=expr SEMI loop=forLoopS RPAREN NL+ block=statementSeq end=END
    ;

whileS
    : WHILE LPAREN logic=expr RPAREN NL+ block=statementSeq end=END
    ;

continueS
    : CONTINUE
    ;

breakS
    : BREAK
    ;

ifElseS
    : IF LPAREN cond=expr RPAREN NL+ ifblock=statementSeq
      (ELSE IF LPAREN expr RPAREN NL+ elseifblock=statementSeq)*
      (ELSE NL+ elseblock=statementSeq)?
      END
    ;

switchCaseS
    : SWITCH LPAREN toSwitch=expr RPAREN NL+
      (CASE simpleInt NL+ statementSeq)*
      (DEFAULT NL+ defaultBlock=statementSeq)?
      END
    ;

simpleAssignS
    : mnemonic op=(EQ | COMMA) simpleInt
    ;

assignS
    : mnemonic op=(EQ | COMMA) expr
    ;

incrementS
    : mnemonic PLUS PLUS
    ;

decrementS
    : mnemonic MINUS MINUS
    ;

selfMathS
    : mnemonic op=(PLUS | MINUS | MUL | DIV) EQ expr
    ;

ptrAssignS
    : MUL mnemonic EQ expr
    ;

simpleAssignID
    : arrayIndirect op=(EQ | COMMA) simpleInt
    ;

assignID
    : arrayIndirect op=(EQ | COMMA) expr
    ;

incrementID
    : arrayIndirect PLUS PLUS
    ;

decrementID
    : arrayIndirect MINUS MINUS
    ;

selfMathID
    : arrayIndirect op=(PLUS | MINUS | MUL | DIV) EQ expr
    ;

ptrAssignID
    : MUL arrayIndirect EQ expr
    ;

ptrAssignExprS
    : MUL LPAREN lho=expr RPAREN EQ rho=expr
    ;

simpleInt
    : MINUS? INT
    ;

variable
    : ID
    ;

array
    : ID LBRACK INT RBRACK
    ;

mnemonic
    : variable
    | array
    ;

commandS
    : mnemonic
    ;

commandID
    : arrayIndirect
    ;

arrayIndirect
    : name=ID LBRACK idxExpr=expr RBRACK
    ;

araryInitRange
    : INT MINUS INT
    ;

arrayInitItem
    : araryInitRange
    | INT
    ;

arrayInitList
    : name=ID LBRACK arrayInitItem (COMMA arrayInitItem)* RBRACK EQ LBRACE expr (COMMA expr)* RBRACE
    ;

arrayInitListAll
    : name=ID LBRACK RBRACK EQ LBRACE expr RBRACE
    ;

funcCall
    : name=ID LPAREN (expr (COMMA expr)*)? RPAREN
    ;

faMnemonic
    : mnemonic
    ;

faArrInd
    : arrayIndirect
    ;

mnemArr
    : faMnemonic
    | faArrInd
    ;

funcAssign
    : mnemArr (COMMA mnemArr)* EQ func=funcCall
    ;

// Earlier alternatives bind tighter.
expr
    : LPAREN expr RPAREN                        # parens
    | POWER LPAREN expr COMMA expr RPAREN       # power
    | SQRT LPAREN expr RPAREN                   # sqrt
    | SIN LPAREN expr RPAREN                    # sin
    | COS LPAREN expr RPAREN                    # cos
    | TAN LPAREN expr RPAREN                    # tan
    | COTAN LPAREN expr RPAREN                  # cotan
    | ASIN LPAREN expr RPAREN                   # asin
    | ACOS LPAREN expr RPAREN                   # acos
    | ATAN LPAREN expr RPAREN                   # atan
    | ATAN2 LPAREN expr COMMA expr RPAREN       # atan2
    | ABS LPAREN expr RPAREN                    # abs
    | LOG LPAREN expr RPAREN                    # log
    | LOG10 LPAREN expr RPAREN                  # log10
    | EXP LPAREN expr RPAREN                    # exp
    | AMP mnemonic                              # addressOf
    | MUL expr                                  # pointer
    | MINUS expr                                # negate
    | NOT expr                                  # logicalNot
    | TILDE expr                                # bitWiseNot
    | expr op=(MUL | DIV) expr                  # mulDiv
    | expr MOD expr                             # mod
    | expr op=(PLUS | MINUS) expr               # addSub
    | expr SHL expr                             # shiftLeft
    | expr SHR expr                             # shiftRight
    | expr LT expr                              # lessThan
    | expr LE expr                              # lessEqualThan
    | expr GT expr                              # greaterThan
    | expr GE expr                              # greaterEqualThan
    | expr ISEQ expr                            # compare
    | expr NOTEQ expr                           # compareNot
    | expr AMP expr                             # bitWiseAnd
    | expr XOR expr                             # bitWiseXor
    | expr OR expr                              # bitWiseOr
    | expr ANDAND expr                          # logicalAnd
    | expr OROR expr                            # logicalOr
    | funcCall                                  # funcAsExpr
    | array                                     # arr
    | arrayIndirect                             # arrInd
    | variable                                  # var
    | INT                                       # int
    | HEX                                       # hex
    | BIN                                       # bin
    ;

IF       : 'if' ;
ELSE     : 'else' ;
WHILE    : 'while' ;
FOR      : 'for' ;
SWITCH   : 'switch' ;
CASE     : 'case' ;
DEFAULT  : 'default' ;
BREAK    : 'break' ;
CONTINUE : 'continue' ;
END      : 'end' ;

POWER    : 'power' ;
SQRT     : 'sqrt' ;
SIN      : 'sin' ;
COS      : 'cos' ;
TAN      : 'tan' ;
COTAN    : 'cotan' ;
ASIN     : 'asin' ;
ACOS     : 'acos' ;
ATAN     : 'atan' ;
ATAN2    : 'atan2' ;
ABS      : 'abs' ;
LOG      : 'log' ;
LOG10    : 'log10' ;
EXP      : 'exp' ;

HEX      : '0' [xX] [0-9a-fA-F]+ ;
BIN      : '0' [bB] [01]+ ;
INT      : [0-9]+ ;
ID       : [a-zA-Z_] [a-zA-Z_0-9]* ;

ISEQ     : '==' ;
NOTEQ    : '!=' ;
LE       : '<=' ;
GE       : '>=' ;
SHL      : '<<' ;
SHR      : '>>' ;
LT       : '<' ;
GT       : '>' ;
ANDAND   : '&&' ;
OROR     : '||' ;
AMP      : '&' ;
OR       : '|' ;
XOR      : '^' ;
NOT      : '!' ;
TILDE    : '~' ;
PLUS     : '+' ;
MINUS    : '-' ;
MUL      : '*' ;
DIV      : '/' ;
MOD      : '%' ;
EQ       : '=' ;
COMMA    : ',' ;
SEMI     : ';' ;
LPAREN   : '(' ;
RPAREN   : ')' ;
LBRACK   : '[' ;
RBRACK   : ']' ;
LBRACE   : '{' ;
RBRACE   : '}' ;

NL       : '\r'? '\n' ;
WS       : [ \t]+ -> skip ;
